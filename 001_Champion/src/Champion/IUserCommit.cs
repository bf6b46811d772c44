/*
 * Contracts for back navigation that returns a bool, and for backing up and restoring state.
 */
namespace Champion
{
	public interface IBackable
	{
		bool Back();
	}

	public interface IBackupable
	{
		IBackup Backup();
		void Restore(IBackup data);
	}
}
