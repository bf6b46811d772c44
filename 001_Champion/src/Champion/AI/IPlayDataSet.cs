/*
 * Contract to apply a GamePlayData record to an object and to reset it.
 */
namespace Champion.AI {
	public interface IPlayDataSet {
		void Set(Evdebex.UserData.GamePlayData data);
		void Reset();
	}
}
