/*
 * Tutorial progress row read from the database with begin and end times, plus a state sent as
 * JSON. The state can be inferred from the times.
 */
namespace Evdebex.Tutorial
{
	using Evdebex.Database;
    using TelteRex.LitJson;
    using System;

	[DatabaseResult]
	public class TutorialProgress
	{
		[DatabaseColumn(1)]
        [JsonAttrib(Name = "TUTORIAL_ID")]
        public int TutorialID { get; set; }

		eTutorialState _state;
		[JsonAttrib(Name = "STATE")]
		public eTutorialState State
        {
            get
            {
                // Inference runs only while the stored state is WAIT. EndTime is checked second,
                // so having both times gives CLEAR, and having only BeginTime gives PLAYING. The
                // result is written back, so it persists on later reads.
                if (_state == eTutorialState.WAIT)
                {
                    if (BeginTime != null)
                        _state = eTutorialState.PLAYING;
                    if (EndTime != null)
                        _state = eTutorialState.CLEAR;
                }
                return _state;
            }
			set
            {
                _state = value;
            }
        }

		[DatabaseColumn(2)]
		public DateTime? BeginTime { get; set; }

		[DatabaseColumn(3)]
		public DateTime? EndTime { get; set; }
	}
}
