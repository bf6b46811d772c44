/*
 * Checks that the ev_ value types catch a changed copy of their value. Arithmetic and conversions
 * keep working while the copies agree. After Tamper rewrites only the second copy, reads still
 * give the first copy, IsDetectMemoryCheat turns true, and the next Update hands one report per
 * changed value to NotifySecurityDelegate.
 */
using System.Collections.Generic;
using System.Reflection;
using Evdebex.Security;
using Xunit;

namespace Champion.Tests
{
    public class EvdebexSecurityTests
    {
        static void Tamper<T>(T value, System.Action<ev_enc_data> write)
        {
            // Both copies are shared references, so writing the second one changes the value.
            var copy = (ev_enc_data)typeof(T).GetField("enc_data2", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(value);
            write(copy);
        }

        [Fact]
        public void AValueWhoseCopiesDisagreeIsReportedAndTheFirstCopyWins()
        {
            var reports = new List<string>();
            // An Update before Clear drops reports left over from earlier cases.
            SecurityManager.Instance.NotifySecurityDelegate = list => reports.AddRange(list);
            SecurityManager.Instance.Update();
            reports.Clear();

            ev_int gold = 40;
            gold++;
            gold = gold * 2;
            ev_float speed = 1.5f;
            ev_bool flag = true;
            ev_byte level = (byte)200;
            level = level + (ev_byte)(byte)100; // byte arithmetic wraps: 300 becomes 44
            // 40 + 1 = 41, then × 2 = 82.
            Assert.Equal(82, (int)gold);
            Assert.Equal(44, (byte)level);
            SecurityManager.Instance.Update();
            Assert.Empty(reports);

            gold.customMessage = "gold";
            Tamper(gold, c => c.SetInt(999999));
            Tamper(speed, c => c.SetFloat(9f));
            Tamper(flag, c => c.SetBool(false));
            Assert.Equal(82, (int)gold);
            Assert.Equal(1.5f, (float)speed);
            Assert.True(flag);
            // The flag is already true, but reports reach the delegate only on Update.
            Assert.True(SecurityManager.Instance.IsDetectMemoryCheat);

            SecurityManager.Instance.Update();
            // level was not tampered with, so there are three reports, each naming the type, the
            // customMessage and both decoded copies.
            Assert.Equal(3, reports.Count);
            Assert.Equal("[ev_int] invalid data, message:gold, dec_value1:82, dec_value2:999999", reports[0]);
            Assert.StartsWith("[ev_float]", reports[1]);
            Assert.StartsWith("[ev_bool]", reports[2]);
        }
    }
}
