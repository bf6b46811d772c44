/*
 * Holds one saved ad record, read from the database or JSON: an ID, a cooldown time and an int
 * value. The matching ad definition is looked up from AdTable on demand, when the ID has changed
 * since the last lookup.
 */
using System;
using TelteRex.LitJson;
using Evdebex.Database;

namespace Evdebex.Advertisement
{
	[DatabaseResult]
	public class AdUnit
	{
		[JsonAttrib(Name = "ID"), DatabaseColumn(1)]
		public int ID
		{
			get { return id; }
			// Marks the record dirty only when the ID actually changes, so Data repeats the table
			// lookup only then.
			set { dirty |= (id != value); id = value; }
		}

		[JsonAttrib(Name = "Cooldown"), DatabaseColumn(2)]
		public DateTime CooldownTime { get; set; }

		[JsonAttrib(Name = "Value"), DatabaseColumn(3)]
		public int Value { get; set; }


		protected bool dirty;
		private int id;
		private AdUnitData data;

		/// <summary>
		/// Looks the definition up again when dirty; otherwise returns the cached one.
		/// </summary>
		public AdUnitData Data
		{
			get
			{
				if (dirty)
				{
					this.Invalidate();
				}
				return this.data;
			}
		}

		public Group Group
		{
			// Group.None when no definition is found.
			get { return this.Data == null ? Group.None : this.Data.Group; }
		}

		public bool HasGroup
		{
			get { return this.Data != null && this.Data.HasGroup; }
		}

		/// <summary>
		/// Protected and virtual, so a derived class can replace how the definition is found.
		/// </summary>
		protected virtual void Invalidate()
		{
			data = AdTable.Instance.Get(ID);
			dirty = false;
		}

		/// <summary>
		/// True only while the cooldown time is strictly after now; at the exact cooldown time it
		/// is already false.
		/// </summary>
		public bool IsCooldown(DateTime now)
		{
			return CooldownTime > now;
		}
	}
}
