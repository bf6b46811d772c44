using System.Collections.Generic;

namespace Evdebex.Coach {
	
	/// <summary>
	/// A trainer record that adds trainable stats to the shared item data.
	/// </summary>
	public class Coach : CoachItemData {
		/// <summary>
		/// Not set by the copy constructor, so it stays null until something assigns it.
		/// </summary>
		public List<TrainableStat> TrainableStats;

		// ReSharper disable once MemberHidesStaticFromOuterClass
		public Coach() { } // for XMLSerialize
		/// <summary>
		/// Copies only the base CoachItemData. TrainableStats starts out null.
		/// </summary>
		public Coach(CoachItemData copy) : base(copy) { }
	}
}
