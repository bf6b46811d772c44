/*
 * Drives ContainerLoader against XML tables written to a fresh temp folder, stepping the engine's
 * frame loop until its load coroutine ends. Each case sets the loader's static local-build switch
 * and table folder before loading, so the loader reads its files from that folder. Each case also
 * wraps the load in Then, so a flag marks its end. The first case checks which tables load when
 * only some of the files exist. The second checks that the NPC table builds beside a large mission
 * table.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Evdebex.Mail;
using Evdebex.Shop;
using UnityEngine;
using Xunit;

namespace Champion.Tests
{
	/// <summary>
	/// The core layer through the program's own code: ContainerLoader reading tables from XML
	/// files, driven by the engine's frame loop.
	/// </summary>
	[Collection("Engine")]
	public class CoreTests
	{
		/// <summary>Steps frames until cond holds; HTTP answers come in real time, so it also waits.</summary>
		static bool Run(Func<bool> cond)
		{
			Stopwatch watch = Stopwatch.StartNew();
			// Polls for at most 20 seconds of real time. The value returned is a final check after
			// the loop, so a condition that turns true on the last step still counts.
			while (!cond() && watch.Elapsed < TimeSpan.FromSeconds(20))
			{
				EngineLoop.Step();
				Thread.Sleep(2);
			}
			return cond();
		}

		[Fact]
		public void ContainerLoaderLoadsTheTablesWhoseFilesArePresent()
		{
			string dir = Path.Combine(Path.GetTempPath(), "tables-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "MailTable.xml"), "<MailTable><MailSubTypeList>"
				+ "<Data MailSubType=\"3\" Sender_Icon=\"icon\" Sender_Name=\"Mail_Sender\" MainText=\"Mail_Text\" />"
				+ "</MailSubTypeList></MailTable>");
			File.WriteAllText(Path.Combine(dir, "ShopOrderTable.xml"), "<ShopOrderTable><ShopOrder>"
				+ "<Data GroupID=\"1\" ShopName=\"gold\" OrderNo=\"2\" /><Data GroupID=\"1\" ShopName=\"dia\" OrderNo=\"1\" />"
				+ "</ShopOrder></ShopOrderTable>");
			ContainerLoader.isLocalBuild = true;
			ContainerLoader.localTablePath = dir;
			// The expected path is the local folder joined with the name plus .xml, as in
			// dir/GameSceneTable.xml.
			Assert.Equal(Path.Combine(dir, "GameSceneTable.xml"), ContainerLoader.GetTablePathName("GameSceneTable", true));

			ContainerLoader loader = ContainerLoader.instance;
			bool done = false;
			Exception error = null;
			// The error callback also sets done, so a failing load ends Run at once and is then
			// reported through error.
			loader.StartCoroutine(Then(loader.Load("unused-key"), () => done = true), e => { error = e; done = true; });
			Assert.True(Run(() => done));
			Assert.Null(error);

			Assert.True(loader.IsLoaded(MailTable.Instance));
			Assert.Equal("icon", MailTable.Instance[3].senderIcon);
			Assert.True(loader.IsLoaded(ShopOrderTable.Instance));
			Assert.Equal("dia", ShopOrderTable.Instance[2].ShopName);
			// ShopTable.xml is absent: skipped, not loaded, and its on-demand load still answers.
			Assert.False(loader.IsLoaded(ShopTable.Instance));
			bool answered = false;
			// There is no Run here: answered is checked right after the call, so the callback for
			// a table without a file must come during the call itself.
			loader.Load(ShopTable.Instance, () => answered = true);
			Assert.True(answered);
			Assert.False(loader.IsLoaded(ShopTable.Instance));
		}

		[Fact]
		public void ContainerLoaderBuildsArcadeNpcTableAfterTheMissionTableItReads()
		{
			// The NPCs' file as shipped; a long mission table, read well after them, holding their mission ids.
			string dir = Path.Combine(Path.GetTempPath(), "tables-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			File.Copy(Path.Combine(Champion.Start.FirstScene.RepoRoot, "001_Champion", "Resources", "XML", "ArcadeNpcTable.xml"), Path.Combine(dir, "ArcadeNpcTable.xml"));
			File.WriteAllText(Path.Combine(dir, "NpcMissionTable.xml"), "<NpcMissionTable><NpcMission>" + string.Concat(Enumerable.Range(1, 50000).Select(i =>
				"<Data NpcMission_Idx=\"" + i + "\" Mission_Type=\"Win\" Reward_Type=\"GOLD\" />")) + "</NpcMission></NpcMissionTable>");
			ContainerLoader.isLocalBuild = true;
			ContainerLoader.localTablePath = dir;
			bool done = false;
			EngineLoop.Clear();
			ContainerLoader.instance.StartCoroutine(Then(ContainerLoader.instance.Load("unused-key"), () => done = true));
			Assert.True(Run(() => done));
			Assert.NotNull(Evdebex.Npc.ArcadeNpcTable.Instance.GetNpcData(101));
		}

		/// <summary>
		/// Calls after only once first has ended in the frame loop; the done flags above rely on
		/// that.
		/// </summary>
		static System.Collections.IEnumerator Then(System.Collections.IEnumerator first, Action after)
		{
			yield return first;
			after();
		}
	}
}
