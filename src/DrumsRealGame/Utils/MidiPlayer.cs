/*
 * Turns a level's MIDI file into a timed list of drum notes and plays the level's audio in step
 * with it. Init loads the clip and the MIDI file, and initNotesQueue pairs Note_On with Note_Off
 * events into Drum objects while recording where each stage begins; this has to happen before any
 * Play call. The Play variants choose a start time and a note index and then run PlayCoroutine.
 * PlayCoroutine schedules the AudioSource on the DSP clock and, each frame, derives the track
 * time, hands upcoming drums to the NotesController and updates its notes. The Play variants,
 * Pause, UnPause, Stop and the end of FadeOut raise OnSwitchPlayer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CSharpSynth.Midi;
using CSharpSynth.Synthesis;
using CSharpSynth.Sequencer;
using Torvotor.DrumsRealGame.GUI;
using Torvotor.DrumsRealGame.Utils;
using Torvotor.DrumsRealGame.Game;
using Torvotor.DrumsRealGame.Game.Levels;
using static Torvotor.DrumsRealGame.Game.ObjectPooler;

namespace Torvotor.DrumsRealGame.Utils
{
    public class MidiPlayer : MonoBehaviour
    {				
				/// <summary>
				/// A drum is handed out once track time reaches StartTime + NOTE_INTERVAL - 0.1,
				/// which is 0.25 seconds before StartTime with this value. PlayFromRescue rewinds
				/// to the same point.
				/// </summary>
				public static float NOTE_INTERVAL = -0.15f;
				public delegate void MyMidiEvent ();

		
				public static event MyMidiEvent OnSwitchPlayer;

				#region DSP settings

				private CSharpSynth.Midi.MidiFile midiFile;	
				private MidiSequencer midiSequencer;
				private StreamSynthesizer midiStreamSynthesizer;								
				private float noteTime;
				
				#endregion

		
				private float startTime;				
				public float startDelay = 1f;			
				/// <summary>
				/// Index of the next drum in drumList that PlayCoroutine will examine.
				/// </summary>
				private int i;	
				/// <summary>
				/// Running count of drums built by GetDrum. initNotesQueue resets it, and stage
				/// markers are taken from it.
				/// </summary>
				private int counter;
				/// <summary>
				/// Index that PlayCoroutine examined on its latest frame. UnPause resumes there,
				/// and PlayFromRescue resumes one drum earlier.
				/// </summary>
				private int lastIndex;
				/// <summary>
				/// Drum indices where stages start: a leading 0, one entry per marker note (the
				/// index after the marker) and a trailing 0. For example, markers at indices 10 and
				/// 25 give [0, 11, 26, 0].
				/// </summary>
				private List<int> stageMarkers;							
				private string[] strings;							
				/// <summary>
				/// One flag per playable drum 0-5, set when any note maps to that drum.
				/// </summary>
				public bool[] activeDrumsList;

				private DrumsGUIManager drumsGui;

				private List<Drum> drumList;
				private NotesController notesController;

				/// <summary>
				/// initTime is the DSP time at which the scheduled audio starts. tmpTime is the
				/// track time in seconds, derived from the DSP clock. tmpVisualTime is a
				/// frame-based copy that is smoothed toward tmpTime.
				/// </summary>
				double initTime;
				double tmpTime;
				double tmpPrevTime;
				float tmpVisualTime;
				bool bPlay;
				bool isPause;
				
				public double TrackTime
				{
						get
						{
								return tmpTime;
						}
				}

				private AudioSource _source;
				
				public bool IsPlaying {
						get {
								return _source.isPlaying;
						}
				}
		
				public bool IsPause
				{
						get
						{
								return isPause;
						}
				}

				public AudioSource Source {
						get {
								return _source;
						}
				}
			
				#region Unity events

				private void Awake ()
				{
						_source = GetComponent<AudioSource> ();

						midiStreamSynthesizer = new StreamSynthesizer (AudioSettings.outputSampleRate, 2, -1, 40);
						midiSequencer = new MidiSequencer (midiStreamSynthesizer);
				}

				#endregion	

				private NoteAnimTest testNote;
				
				#region Public functions
				
				/// <summary>
				/// Clearing midiFile makes the next Init load the clip and the MIDI file again;
				/// otherwise Init keeps the ones already loaded.
				/// </summary>
				public void ResetPlayer()
				{
						_source.clip = null;
						midiFile = null;
				}
		
				public void Play ()
				{	
						i = 0;
						// Audio starts at 0 seconds, while PlayCoroutine takes the note index from
						// the current stage's marker.
						_source.time = startTime = 0;
						bPlay = true;
				
						initNotesQueue ();		
						StopAllCoroutines();
						StartCoroutine (PlayCoroutine ());

						if(MidiPlayer.OnSwitchPlayer != null)
							MidiPlayer.OnSwitchPlayer();
				}	
		
				public void PlayFromMarker ()
				{	

						// Audio jumps to the StartTime of the current stage's first drum, which
						// matches the note index PlayCoroutine picks for that stage.
						_source.time = startTime = GetSourceTime();
						bPlay = true;
						
						initNotesQueue ();						
						StopAllCoroutines();
						StartCoroutine (PlayCoroutine ());

						if(MidiPlayer.OnSwitchPlayer != null)
							MidiPlayer.OnSwitchPlayer();
				}
		
				public void PlayFromLoad(float time, int currentStep)
				{

						Debug.LogWarning("PlayFromLoad");	

						// Resumes a saved game: audio starts at time and notes start at drum index
						// currentStep.
						_source.time = startTime = time;
						bPlay = true;
			
						initNotesQueue ();	

						StopAllCoroutines();
						StartCoroutine (PlayCoroutine (true, currentStep));

						if(MidiPlayer.OnSwitchPlayer != null)
							MidiPlayer.OnSwitchPlayer();
				}
		
				public void PlayFromRescue()
				{
						ResetGame();

						// Steps back one drum from where play stopped and reuses drumList as it
						// is. Audio starts when that drum would be handed out; for example,
						// StartTime 12.0 gives 12.0 - 0.15 - 0.1 = 11.75.
						lastIndex -= 1;
			
						_source.time = startTime = drumList[lastIndex].StartTime + NOTE_INTERVAL - 0.1f;

						Debug.Log("PlayFromRescue _source.time: " + _source.time);
		
						bPlay = true;
						
						StopAllCoroutines();
						StartCoroutine (PlayCoroutine (true, lastIndex));

						if(MidiPlayer.OnSwitchPlayer != null)
							MidiPlayer.OnSwitchPlayer();
				}
						
				public void Pause ()
				{
						// lastIndex and startTime are kept, so UnPause can resume from the same
						// drum.
						isPause = true;
						
						_source.Pause ();

						StopAllCoroutines();

						if(MidiPlayer.OnSwitchPlayer != null)
							MidiPlayer.OnSwitchPlayer();
				}
			
				public void UnPause ()
				{
						isPause = false;						
			
						notesController.SetToSheduledAgain();
			
						// Restarts in load mode from lastIndex. startTime is unchanged while the
						// source position has moved on, so timeShift makes track time continue
						// from the paused audio position.
						StartCoroutine(PlayCoroutine(true, lastIndex));

						if(MidiPlayer.OnSwitchPlayer != null)
							MidiPlayer.OnSwitchPlayer();
				} 
		
				public void Stop ()
				{
						StopAllCoroutines ();
						
						i = 0;
						
						_source.Stop ();

						if(MidiPlayer.OnSwitchPlayer != null)
							MidiPlayer.OnSwitchPlayer();
				}
		
				public void GameOver()
				{
						StopAllCoroutines ();

						// Adds the whole seconds played since startTime to the Hours achievement.
						// The cast drops the fraction, so 95.8 - 30 gives 65.
						GameManager.Instance.PlayerGameState.AddAchievementsProgress((int)(_source.time - startTime), Achievement.Kind.Hours);

						StartCoroutine(FadeOut());
						notesController.Reset();			
				}

				public void PlaySimple()
				{
						Debug.LogWarning("PlaySimple");	
						_source.Play();
				}
		
				public void StopSimple()
				{
						_source.Stop();
				}		
		
				public void PauseSimple()
				{
						_source.Pause();
				}
		
				public void UnPauseSimple()
				{
						_source.UnPause();
				}

				public void InitLevels()
				{	
						// Levels outside 1-5 leave all three names null.
						strings = new string[3];

						switch (GameController.Instance.CurrentLvl) {

						case 1:								
								strings = GetInitStrings (Constants.SongNames.LEVEL_1, 1);
								break;

						case 2:								
								strings = GetInitStrings (Constants.SongNames.LEVEL_2, 2);
								break;

						case 3:
								strings = GetInitStrings (Constants.SongNames.LEVEL_3, 3);
								break;
						
						case 4:
								strings = GetInitStrings (Constants.SongNames.LEVEL_4, 4);
								break;
							
						case 5:
								strings = GetInitStrings (Constants.SongNames.LEVEL_5, 5);
								break;
						}

						Init (strings [0], strings [1], strings [2]);
				}

				public void InitSimple (string sourceFileName, int lvl)
				{	
						Debug.Log ("InitSimple: " + sourceFileName);
									
						// Loads a looping clip from Resources at
						// "Audio/Music/Lvl{lvl}_{name}Track". No MIDI data is touched here.
						_source.clip = Resources.Load<AudioClip> ("Audio/Music/" + GetInitString (sourceFileName, lvl));
			
						_source.mute = false;
						_source.loop = true;
						
						_source.volume = GameManager.Instance.SettingsInstance.GetFloatValue (Settings.SettingsValuesNames.AudioVolume);
				}

				#endregion
		
				#region Private functions
				
				private void Init (string midiFileName, string sourceFileName, string supportSourceFileName)
				{
						drumsGui = Object.FindObjectOfType<DrumsGUIManager>();
						notesController = Object.FindObjectOfType<NotesController>();

						if (midiFile == null) {
								// The clip comes from the scene's LevelsController, and the MIDI
								// file is read from "Audio/" plus midiFileName.
								_source.clip = FindObjectOfType<LevelsController>().levelAudio;
								_source.mute = false;
				
								_source.volume = GameManager.Instance.SettingsInstance.GetFloatValue (Settings.SettingsValuesNames.AudioVolume);		
				
								midiFile = new CSharpSynth.Midi.MidiFile ("Audio/" + midiFileName);
					
								midiSequencer.LoadMidi (midiFile, false);
				
								initNotesQueue ();
						}
				}
		
				/// <summary>
				/// Example: level 2 named "Rock" on HARD gives "Lvl2_RockTrack.mid",
				/// "Lvl2_RockTrack" and "Lvl2_RockPercussionTrack". Other difficulties put "E_" in
				/// front of the first and third names.
				/// </summary>
				private string[] GetInitStrings(string lvlname, int lvl)
				{
						string[] strings = new string[3];

						if (GameController.Instance.LevelDifficulty == GameController.LevelsDifficulty.HARD) {

								strings [0] = "Lvl" + lvl + "_" + lvlname + "Track.mid";
								strings [2] = "Lvl" + lvl + "_" + lvlname + "PercussionTrack";
						}
						else {

								strings [0] = "E_Lvl" + lvl + "_" + lvlname + "Track.mid";
								strings [2] = "E_Lvl" + lvl + "_" + lvlname + "PercussionTrack";
						}

						strings [1] = "Lvl" + lvl + "_" + lvlname + "Track";

						return strings;
				}

				private string GetInitString(string lvlname, int lvl)
				{		
						return "Lvl" + lvl + "_" + lvlname + "Track";
				}

				private float GetSourceTime()
				{

						float tmpTime = 0;

						if (drumList == null) {

								Debug.LogWarning("drumList == null !!!");

						} else {

								Debug.LogWarning("drumList != null");
						}

						Debug.LogWarning ("currnetStage-1: " + (GameController.Instance.CurrentStage - 1));

						Debug.LogWarning ("stageMarkers count: " + stageMarkers.Count);

						// A stage below 1 is raised to 1 in GameController itself, so the marker
						// at index 0 is used.
						if (GameController.Instance.CurrentStage - 1 < 0)
								GameController.Instance.CurrentStage = 1;

						// Returns the drum's StartTime, which initNotesQueue shifted away from the
						// raw MIDI note time.
						tmpTime = drumList [stageMarkers [GameController.Instance.CurrentStage - 1]].StartTime;

						return tmpTime;
				}
		
				private Drum GetDrum (int keyNote, float startTime, float endTime)
				{
						Drum tmpDrum = null;
						
						int drumNumber = -1; 
				
						// The key is raised by 12 before the lookup, so MIDI key 36 becomes 48 and
						// maps to drum 0. Key 43 becomes 55 and maps to 21, a stage marker. Keys
						// that are not listed, including 67 after the shift, stay -1.
						keyNote += 12; 
				
						switch (keyNote) {
							
						case 48: 
								drumNumber = 0; 
								break;
							
						case 49: 
								drumNumber = 1; 
								break;
							
						case 50: 
								drumNumber = 2; 
								break;
							
						case 56: 
								drumNumber = 3; 
								break;
							
						case 59: 
								drumNumber = 5; 
								break;
			
						case 60: 
								drumNumber = 4; 
								break;
			
						case 55: 
								drumNumber = 21; 
				break;
				
						case 67: 
								break;
			
						}

						if (drumNumber >= 0 && drumNumber <= 5) {

								if (!activeDrumsList [drumNumber]) {

										activeDrumsList [drumNumber] = true;
					
										// Drums 3 and 5 are enabled as a pair: a note on either
										// one marks both as active.
										if (drumNumber == 3 || drumNumber == 5) {
						
												activeDrumsList [3] = true;
												activeDrumsList [5] = true;
										}
								}
						}

						// Markers and unmapped keys get a Drum with no GUI drum. Playable drums
						// take the matching entry of drumsGui.DrumsList, so Init has to have set
						// drumsGui first.
						if (drumNumber != 21 && drumNumber != -1) {

								try {
									tmpDrum = new Drum (drumNumber, counter, startTime, endTime, drumsGui.DrumsList [drumNumber]);

								} catch (System.Exception) {
								}

						} else {
								tmpDrum = new Drum (drumNumber, counter, startTime, endTime);
						}

						counter++;

						// counter has already been raised, so the stored marker is the index of
						// the drum that follows the marker.
						if (drumNumber == 21) {
				
								stageMarkers.Add (counter);

								Debug.LogWarning("stageMarkers.Add(counter) i: " + drumList.Count + " startTime: " + startTime);
						}


						return tmpDrum;
				}

				/// <summary>
				/// Returns true when the list holds at most one entry or when its last entry is not
				/// exactly one below counter. For example, counter 11 with last entry 10 returns
				/// false.
				/// </summary>
				private bool CheckMarker (List<int> list, int number)
				{
						if (list.Count == 1 || list.Count == 0) {
								return true;
						}

						if (counter - list [list.Count - 1] == 1) {

								return false;
						}

						return true;
				}

				#endregion
		
				#region Events
				
				private void Settings_OnAudioVolumeChange ()
				{
						_source.volume = GameManager.Instance.SettingsInstance.GetFloatValue (Settings.SettingsValuesNames.AudioVolume);
				}

				#endregion
				
				#region Private mehods
				
				/// <summary>
				/// Converts the delta time to seconds.
				/// </summary>
				/// <returns>
				/// The time in seconds.
				/// </returns>
				/// <param name='deltaTime'>
				/// Delta time.
				/// </param>
				private float getTimeFromDeltaTime (int deltaTime)
				{
						return SynthHelper.getTimeFromSample (midiStreamSynthesizer.SampleRate, deltaTime);
				}
		
				/// <summary>
				/// Initializes the notes queue.
				/// midiFile has to be loaded first.
				/// </summary>
				private void initNotesQueue ()
				{
						Debug.Log ("getNotesQueue()");
				
						// Every call rebuilds all derived state, starting with no active drums,
						// counter 0 and a marker list holding only 0.
						activeDrumsList = new bool[6];
			
						stageMarkers = new List<int> ();
			
						stageMarkers.Add (0);
			
						counter = 0;
			
						if (drumList == null) {
					
								drumList = new List<Drum> ();
						} else {
					
								drumList.Clear ();
						}
			
						float startTimeL, endTimeL;
			
						// Only the first track is read.
						MidiEvent[] tracks = midiFile.Tracks [0].MidiEvents;

						for (int i = 0; i < tracks.Length; i++) {

							if (tracks [i].midiChannelEvent == MidiHelper.MidiChannelEvent.Note_On) {

								// Each Note_On is paired with the next Note_Off of the same key. A
								// Note_On with no matching Note_Off adds no drum.
								for (int j = (i + 1); j < tracks.Length; j++) {

									if (tracks [j].midiChannelEvent == MidiHelper.MidiChannelEvent.Note_Off && tracks [i].parameter1 == tracks [j].parameter1) {

										// The Note_On's deltaTime is converted to seconds at the
										// synthesizer's sample rate, and both times come from it.
										// The start is FALLING_TIME_DOTS earlier plus 1.5 seconds;
										// the end is 1.5 seconds later, so a note at 10 seconds
										// ends at 11.5.
										noteTime = getTimeFromDeltaTime ((int)(tracks [i].deltaTime));
										startTimeL = noteTime - Constants.GameModel.FALLING_TIME_DOTS + 1.5f;
										endTimeL = noteTime + 1.5f;
											
										drumList.Add (GetDrum (tracks [i].parameter1, startTimeL, endTimeL));
												
										break;
									}
								}
							}
						}

						stageMarkers.Add (0);
						
						// Stops any running PlayCoroutine and fades, because drumList has just
						// been rebuilt. Callers start PlayCoroutine again afterwards.
						StopAllCoroutines ();
				}
		
				private IEnumerator PlayCoroutine (bool fromLoad = false, int loadIndex = 0)
				{					
						testNote = FindObjectOfType<NoteAnimTest>();

						if (fromLoad) {

								i = loadIndex;

						} else {

								i = stageMarkers[GameController.Instance.CurrentStage - 1];
						}

						Debug.LogWarning ("start index: " + i);

						double timeShift = 0;

						// When startTime differs from the source position, timeShift makes track
						// time equal that position right now. For example, startTime 30 and source
						// 45 give timeShift 45 - 30 + 1 = 16, and 30 - 1 + 16 = 45. Otherwise
						// track time begins at startTime - startDelay and reaches startTime when
						// the audio starts.
						if (!Mathf.Approximately (startTime, _source.time)) {

								timeShift = _source.time - startTime + startDelay;
								Debug.Log ("timeShift: " + timeShift);
						}
			
						Debug.LogWarning("_source.time: " + _source.time);
			
						// Audio starts startDelay seconds later on the DSP clock, the same clock
						// tmpTime is measured against.
						initTime = AudioSettings.dspTime + startDelay;
						_source.PlayScheduled (initTime);		
			
						Debug.LogWarning ("fade i = " + i);
			
						if (!fromLoad) {
								// A fresh start fades in after one second, and a resume fades in
								// at once.
								StartCoroutine (FadeIn (1f));
						} else {
				
								

								StartCoroutine (FadeIn ());
						}

						Drum tmpDrum = drumList[i];
			
						int drumMaxIndex = 0;
			
						// Stages 4 and 5 run to the end of the list; other stages stop before the
						// next stage's marker. Only indices below drumMaxIndex are handed out, so
						// the last one is flagged. With markers [0, 11, 26, 0] on stage 1,
						// drumMaxIndex is 10 and drum 9 becomes the last note.
						if (GameController.Instance.CurrentStage == 4 || 
								GameController.Instance.CurrentStage == 5)			
						{
								drumMaxIndex = drumList.Count - 1;
						} else {

								Debug.LogWarning("GameController.Instance.CurrentStage: " + GameController.Instance.CurrentStage);
								drumMaxIndex = stageMarkers [GameController.Instance.CurrentStage] - 1;
						}
						
						drumList[drumMaxIndex - 1].isLastNote = true;

						tmpPrevTime = (AudioSettings.dspTime - initTime + startTime + timeShift);

						tmpVisualTime = (float)tmpPrevTime;
						
						// Runs until StopAllCoroutines ends it, for example from Pause, Stop,
						// GameOver or another Play call.
						while (true) {																								
								
								tmpDrum = drumList[i];
								lastIndex = i;
								
								tmpVisualTime += Time.deltaTime;									
								tmpTime = (AudioSettings.dspTime - initTime + startTime + timeShift);

								// When the DSP-derived time has moved since the last frame, the
								// visual time is pulled halfway toward it. For example, visual
								// 5.02 and track 5.00 give 5.01.
								if (System.Math.Abs(tmpPrevTime - tmpTime) > 0.0001)
								{
										tmpVisualTime = ((float)tmpTime + tmpVisualTime)/2f;
								}
								
								// At most one drum is handed out per frame. Markers (21), unmapped
								// keys (-1) and 20 are skipped but still advance the index.
								if (i < drumMaxIndex && tmpTime >= tmpDrum.StartTime + NOTE_INTERVAL - 0.1f)										 										 
								{
										if(tmpDrum.DrumNumber != -1 && tmpDrum.DrumNumber != 21 && tmpDrum.DrumNumber != 20)
										{										
												
						    			
						    			notesController.AddElementToList(tmpDrum);
										}
								
										i++;
								}
								
								// Notes are updated every frame, including after the last drum has
								// been handed out.
								notesController.UpdateNotes(tmpTime, tmpVisualTime);
			    
			    tmpPrevTime = tmpTime;
								
								yield return null;
						}
				}
				
				public void FinishTrack ()
				{		
						StartCoroutine (FinishTrackCoroutine ());
				}

				private IEnumerator FinishTrackCoroutine ()
				{
						// Unlocks the next stage, books the play time and fades out, then after 2
						// seconds disables the GUI, resets the notes and ends the game.
						GameController.Instance.UnlockNextStage ();					

						GameManager.Instance.PlayerGameState.AddAchievementsProgress((int)(_source.time - startTime), Achievement.Kind.Hours);

						StartCoroutine(FadeOut());

						yield return new WaitForSeconds (2);
						
						GameController.Instance.DisableGUI(false);
						notesController.Reset();

						GameController.Instance.EndGame ();
				}

				public void ResetGame ()
				{
						notesController.Reset();
						// Clears the notes and returns every pooled object, so no old notes remain
						// on screen.
						ObjectPooler.Pooler.RecycleAll ();
				}
				
				#endregion
				
				#region Coroutines

				private IEnumerator FadeIn (float delay = 0)
				{
						yield return new WaitForSeconds (delay);

						// Volume rises linearly from 0 to the AudioVolume setting over 2 seconds
						// of frame time. With the setting at 0.8, t = 1 gives 0.4.
						float t = _source.volume = 0;

						while (t < 2) {
			
								t += Time.deltaTime;				

								_source.volume = t * 0.5f * GameManager.Instance.SettingsInstance.GetFloatValue (Settings.SettingsValuesNames.AudioVolume);					
			
								yield return 0;
						}
				}
		
				public IEnumerator FadeOut ()
				{
						// Mirrors FadeIn, going from the full setting volume down to 0, then stops
						// the source and raises OnSwitchPlayer.
						float t = 2;

						while (t > 0) {
			
								t -= Time.deltaTime;
						
								_source.volume = t * 0.5f * GameManager.Instance.SettingsInstance.GetFloatValue (Settings.SettingsValuesNames.AudioVolume);
						
								yield return 0;
						}

						_source.Stop ();

						if(MidiPlayer.OnSwitchPlayer != null)
							MidiPlayer.OnSwitchPlayer();
				}

				#endregion
    }
}
