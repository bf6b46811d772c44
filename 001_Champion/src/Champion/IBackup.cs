namespace Champion
{
	/// <summary>
	/// What a panel, mode or UI kept of its state (IBackupable.Backup) to be shown again as it
	/// was when the player comes back to its scene.
	/// </summary>
	public interface IBackup
	{
	}
}
