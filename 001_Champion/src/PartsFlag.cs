using System;

	/// <summary>
	/// The parts flag.
	/// </summary>
	[Flags]
	public enum PartsFlag
	{
		/// <summary>
		/// The none.
		/// </summary>
		None = 0x000000,

		/// <summary>
		/// The eyes.
		/// </summary>
		Eyes = 0x000001,			//#00000001

		/// <summary>
		/// The jaw.
		/// </summary>
		Jaw = 0x000002,				//#00000002

		/// <summary>
		/// The back.
		/// </summary>
		Back = 0x000004,			//#00000004

		/// <summary>
		/// The waist.
		/// </summary>
		Waist = 0x000008,			//#00000008
	}
