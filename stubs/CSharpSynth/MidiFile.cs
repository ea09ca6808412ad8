// Stand-in for CSharpSynth's MidiFile: reads the MIDI TextAsset from Resources and parses it with NAudio.Midi.
using System.IO;
using UnityEngine;

namespace CSharpSynth.Midi
{
    public class MidiFile
    {
        // One track per file track; MidiSequencer.LoadMidi merges them into Tracks[0].
        public MidiTrack[] Tracks;

        // Ticks per quarter note.
        internal int Division;

        public MidiFile(string path)
        {
            TextAsset asset = Resources.Load<TextAsset>(path);
            if (asset == null)
            {
                throw new FileNotFoundException("MIDI resource not found: " + path);
            }
            NAudio.Midi.MidiFile parsed = new NAudio.Midi.MidiFile(new MemoryStream(asset.bytes), false);
            Division = parsed.DeltaTicksPerQuarterNote;
            Tracks = new MidiTrack[parsed.Tracks];
            for (int t = 0; t < parsed.Tracks; t++)
            {
                var source = parsed.Events[t];
                MidiEvent[] events = new MidiEvent[source.Count];
                for (int e = 0; e < source.Count; e++)
                {
                    events[e] = Convert(source[e]);
                }
                Tracks[t] = new MidiTrack { MidiEvents = events };
            }
        }

        private static MidiEvent Convert(NAudio.Midi.MidiEvent source)
        {
            MidiEvent result = new MidiEvent();
            result.deltaTime = (uint)source.DeltaTime;
            result.Ticks = source.AbsoluteTime;
            switch (source.CommandCode)
            {
                case NAudio.Midi.MidiCommandCode.NoteOn:
                case NAudio.Midi.MidiCommandCode.NoteOff:
                    NAudio.Midi.NoteEvent note = (NAudio.Midi.NoteEvent)source;
                    result.midiChannelEvent = NAudio.Midi.MidiEvent.IsNoteOn(source)
                        ? MidiHelper.MidiChannelEvent.Note_On
                        : MidiHelper.MidiChannelEvent.Note_Off;
                    result.parameter1 = (byte)note.NoteNumber;
                    break;
                default:
                    NAudio.Midi.TempoEvent tempo = source as NAudio.Midi.TempoEvent;
                    if (tempo != null)
                    {
                        result.Tempo = tempo.MicrosecondsPerQuarterNote;
                    }
                    break;
            }
            return result;
        }
    }

    public class MidiTrack
    {
        public MidiEvent[] MidiEvents;
    }

    public class MidiEvent
    {
        public MidiHelper.MidiChannelEvent midiChannelEvent;
        // Note events: the key.
        public byte parameter1;
        // Ticks since the previous event of its track; after MidiSequencer.LoadMidi, the absolute time in samples.
        public uint deltaTime;

        // Absolute time in ticks, and the microseconds per quarter note of a tempo event (else 0).
        internal long Ticks;
        internal int Tempo;
    }

    public static class MidiHelper
    {
        public enum MidiChannelEvent
        {
            None,
            Note_On,
            Note_Off
        }
    }
}
