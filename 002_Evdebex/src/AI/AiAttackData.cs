/*
 * Holds jab, hook and uppercut weights for one side, read from XML or JSON, and derives a total
 * and an index lookup from them. Both derived values are cached on first read and not refreshed
 * afterwards. Clone copies only the four fields, so the copy starts with empty caches.
 */
using System;
using System.Xml.Serialization;
using TelteRex.LitJson;

namespace Evdebex.AI
{
	public class AiAttackData
	{
		[XmlAttribute("Side")]
		[JsonAttrib( Name = "Side" )]
		public Int32 side;

		[XmlAttribute("Jab")]
		[JsonAttrib( Name = "Jab" )]
		public Int32 jab;

		[XmlAttribute("Hook")]
		[JsonAttrib( Name = "Hook" )]
		public Int32 hook;

		[XmlAttribute("Uppercut")]
		[JsonAttrib( Name = "Uppercut" )]
		public Int32 uppercut;

		[XmlIgnore]
		protected Int32? _total;
		[XmlIgnore]
		protected Int32[] _attacks;

		public Boolean isAvailable
		{
			get { return (total > 0); }
		}

		public Int32 total
		{
			get
			{
				// Negative sums clamp to zero. For example, jab 3, hook -5 and uppercut 1 sum to
				// -1, so total is 0 and isAvailable is false.
				if(_total == null)
					_total = Math.Max( 0, jab + hook + uppercut );

				return _total.Value;
			}
		}

		public Int32 this[int index]
		{
			get
			{
				if (_attacks == null)
				{
					_attacks = new int[] {jab, hook, uppercut};
				}
				// Index 0 is jab, 1 is hook and 2 is uppercut; any other index yields 0 instead of
				// throwing.
				if (index < 0 || index >= _attacks.Length)
				{
					return 0;
				}

				return _attacks[index];
			}
		}

		public virtual AiAttackData Clone()
		{
			return new AiAttackData
			{
				side = this.side,
				jab = this.jab,
				hook = this.hook,
				uppercut = this.uppercut
			};
		}
	}
}
