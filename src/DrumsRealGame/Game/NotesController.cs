/*
 * Tracks notes in flight. AddElementToList pairs each Drum with a pooled NoteObject. UpdateNotes,
 * fed the audio and visual clocks, moves each note, schedules its sound a second ahead, hides it
 * near hit time, and drops it once it passes the miss window. drumList and noteList are parallel
 * lists, so every add and remove touches both. When NoteObject raises OnLastNote, the track ends.
 */
using UnityEngine;
using System.Collections.Generic;

using Torvotor.DrumsRealGame.GUI;
using Torvotor.DrumsRealGame.Utils;
using Torvotor.Utils;


namespace Torvotor.DrumsRealGame.Game
{
	public class NotesController : MonoBehaviour 
	{
		#region Variables

		/// <summary>
		/// Loop index shared by UpdateNotes and SetToSheduledAgain.
		/// </summary>
		int i;

		float noteTime;

		NoteObject tmpNote;
		NoteObject updateNote;
		Drum tmpDrum;
		
		private static AudioSource source;

		List<Drum> drumList;
		List<NoteObject> noteList;
		public AudioClip extraDrumclip;
		ObjectPooler notePool;
		AudioSource tmpAudioSource;

		#endregion

		Torvotor.Utils.AudioSourcePool audioSourcePool;
		
		void Awake()
		{
			drumList = new List<Drum>();
			noteList = new List<NoteObject>();
		}
		
		void Start()
		{
			source = GameManager.Instance.MidiPlayer.Source;
            audioSourcePool = GameManager.Instance.audioSourcePool;
			notePool = ObjectPooler.Pooler;
		}
		
		void OnEnable()
		{
			NoteObject.OnLastNote += LastNoteRecycled;
		}
		
		void OnDisable()
		{
			NoteObject.OnLastNote -= LastNoteRecycled;
		}
		
		void LastNoteRecycled ()
		{
			GameController.Instance.FinishTrack();
		}

        public void UpdateNotes(double currentTime, float visualTime)
        {
			i = 0;
			while (i < drumList.Count)
			{
				tmpDrum = drumList[i];

                updateNote = noteList[i];
                // Progress of the note along its path, running 0.1 seconds ahead. Example: start
                // 2, end 4 and visual time 3 give (3 - 2 + 0.1) / 2 = 0.55.
                updateNote.Move((visualTime - tmpDrum.StartTime + 0.1f) / (tmpDrum.EndTime - tmpDrum.StartTime));

                if (!tmpDrum.isSheduled)
                {
                    // Schedules the sound one second before the hit time. With EndTime 10 and
                    // current time 9.2, PlayScheduled fires 0.8 seconds after the current dspTime,
                    // which is sample-accurate.
                    if (updateNote.drum.EndTime - 1.0f <= currentTime)
                    {
                        tmpDrum.isSheduled = true;

                        updateNote.source = audioSourcePool.PoolAudioSource();
                        updateNote.source.volume = 1.0f;
                        // The sound starts muted; the demo and auto-player branch below unmutes it
                        // at hide time.
                        updateNote.source.mute = true;

                        // Drum number 5 uses the extra clip on this controller instead of its
                        // button's clip.
                        if (tmpDrum.DrumNumber == 5)
                        {
                            updateNote.source.clip = extraDrumclip;
                        } 
                        else
                        {
                            updateNote.source.clip = tmpDrum.Button.clip;
                        }

                        updateNote.source.PlayScheduled(AudioSettings.dspTime + updateNote.drum.EndTime - currentTime);
                    }
                }

                if (!updateNote.isHide)
				{
                    if (updateNote.drum.EndTime - 0.1f <= currentTime)
                    {
                        updateNote.Hide();

	                    // In demo mode, or for a button driven by the auto-player, the note
	                    // presses itself when it hides.
	                    if(GameController.Instance.GameMode == GameController.GameModes.Demo || tmpDrum.Button.AutoPlayer)
	                    {
	                    	updateNote.source.mute = false;
	                        tmpDrum.Button.ButtonPressBehavior();
	                    }
                    }
				}

                if (updateNote.drum.EndTime - Constants.GameModel.CANCEL_SOUND_MARGIN <= currentTime)
                {
                    updateNote.isReachSheduled = true;
                }

                // After the miss window the note leaves its button's queue, goes back to the pool
                // and is removed from both lists. i is not advanced because the removal shifts the
                // next pair into slot i.
                if (updateNote.drum.EndTime + Constants.GameModel.MISS_MARGIN <= currentTime)
                {
                    tmpDrum.Button.DequeueNote ();
                    updateNote.ResetNote();
                    drumList.Remove(tmpDrum);
                    noteList.Remove(updateNote);
                    continue;
                }

                i++;
            }
        }

        public void Reset()
        {
            UIDrumButton[] buttonArray = FindObjectsOfType<UIDrumButton>();
            foreach (UIDrumButton item in buttonArray)
            {
                item.ClearNoteQueue();
            }

            foreach (var item in noteList)
            {
				if (item != null)
				{
                	item.Reset();
				}
            }

            drumList.Clear();
            noteList.Clear();
        }

        /// <summary>
        /// Clears every scheduled flag, so the next UpdateNotes gives any note within a second of
        /// its hit a new pooled source and a new scheduled play.
        /// </summary>
        public void SetToSheduledAgain()
        {
            i = 0;
            while (i < drumList.Count)
            {
                Drum tmpDrum = drumList[i];
                tmpDrum.isSheduled = false;

                i++;
            }
        }
		
		/// <summary>
		/// Adding to both lists in the same call keeps them aligned. The note also joins its
		/// button's queue, which UpdateNotes drains with DequeueNote.
		/// </summary>
		public void AddElementToList(Drum newDrum)
		{
			drumList.Add(newDrum);
			newDrum.isSheduled = false;

			tmpNote = notePool.SpawnObject().GetComponent<NoteObject>();
			tmpNote.isHide = false;
			tmpNote.Init(newDrum);
			
			newDrum.Button.AddNoteToQueue(tmpNote);
			
			noteList.Add(tmpNote);
		}

		float GetNoteTime(Drum drum)
		{
			return (source.time - drum.StartTime) / (drum.EndTime - drum.StartTime);
		}
	}
}
