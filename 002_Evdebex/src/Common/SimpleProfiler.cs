/*
 * Times named steps. Step stamps DateTime.Now and fires the begin callback when the step is
 * created, then fires the end callback with both times on Dispose, so a using block around some
 * work reports how long it took. The callbacks live on one lazily created shared instance.
 */
using System;

namespace Evdebex.Common
{	
	public class SimpleProfiler
	{
		public static SimpleProfiler Instance
		{
			get
			{
				if( _instance == null ) _instance = new SimpleProfiler();

				return _instance;
			}
		}

		public IDisposable Step(string name)
		{
			return new StepObject(this, name);
		}

		#region callback 등록 관련

		public delegate void BeginStepCallback(string stepName, DateTime begin);
		public void RegisterBeginStepCallback(BeginStepCallback beginStepCallback)
		{
			// Each register call replaces the one stored callback; earlier callbacks are not kept.
			_beginStepCallback = beginStepCallback;
		}

		public delegate void EndStepCallback(string stepName, DateTime begin, DateTime end);
		public void RegisterEndStepCallback(EndStepCallback endStepCallback)
		{
			_endStepCallback = endStepCallback;
		}

		#endregion

		protected class StepObject : IDisposable
		{
			public StepObject(SimpleProfiler profiler, string name)
			{
				_profiler 		= profiler;
				_name			= name;
				_beginDateTime 	= DateTime.Now;

				if( _profiler._beginStepCallback != null )
					_profiler._beginStepCallback(_name, _beginDateTime);
			}

			public void Dispose()
			{
				// The callback field is read at dispose time, so a callback registered after the
				// step began still receives that step's end.
				if( _profiler._endStepCallback != null )
					_profiler._endStepCallback(_name, _beginDateTime, DateTime.Now);
			}

			protected SimpleProfiler 	_profiler;
			protected string 			_name;
			protected DateTime			_beginDateTime;
		}

		protected static SimpleProfiler _instance;
		protected BeginStepCallback _beginStepCallback;
		protected EndStepCallback 	_endStepCallback;
}
	
}
