/*
 * A serializable note record that holds the drum to hit, its queue position, timing, an optional
 * button and two flags. The two full constructors differ only in setting the button, and every
 * constructor leaves both flags false.
 */
using System;
using Torvotor.DrumsRealGame.GUI;

namespace Torvotor.DrumsRealGame.Utils
{
		[Serializable]
		public class Drum {
		
			public int DrumNumber;
			public int QueueNumber;
			public float StartTime;
			public float EndTime;
			public UIDrumButton Button;
			public bool isSheduled;
			public bool isLastNote;
			
			public Drum ()
			{
			
			}
			
			public Drum (int drum, int queueNumber, float timeStamp, float timeLength, UIDrumButton button) {
		
				DrumNumber = drum;
				QueueNumber = queueNumber;
				StartTime = timeStamp;
				// EndTime takes the timeLength argument as it is given; it is not added to
				// timeStamp.
				EndTime = timeLength;
				Button = button;
			}
			
			public Drum (int drum, int queueNumber, float timeStamp, float timeLength) {
		
				DrumNumber = drum;
				QueueNumber = queueNumber;
				StartTime = timeStamp;
				EndTime = timeLength;
			}
			
			
		}
}
