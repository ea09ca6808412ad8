// Stand-in for CSharpSynth's MidiSequencer: merges a file's tracks and times its events in samples.
using System;
using System.Collections.Generic;
using System.Linq;
using CSharpSynth.Midi;
using CSharpSynth.Synthesis;

namespace CSharpSynth.Sequencer
{
    public class MidiSequencer
    {
        private const int DefaultTempo = 500000;

        private readonly StreamSynthesizer synth;

        public MidiSequencer(StreamSynthesizer synth)
        {
            this.synth = synth;
        }

        // Merges all tracks into Tracks[0] in time order (ties keep track order) and sets each event's
        // deltaTime to its absolute time in samples at the synth's sample rate, following tempo changes.
        public bool LoadMidi(MidiFile file, bool unloadUnusedInstruments)
        {
            List<MidiEvent> merged = file.Tracks
                .SelectMany((track, index) => track.MidiEvents.Select((e, order) => new { e, index, order }))
                .OrderBy(x => x.e.Ticks).ThenBy(x => x.index).ThenBy(x => x.order)
                .Select(x => x.e)
                .ToList();
            double seconds = 0;
            long lastTicks = 0;
            int tempo = DefaultTempo;
            foreach (MidiEvent e in merged)
            {
                seconds += (e.Ticks - lastTicks) * (tempo / 1000000.0) / file.Division;
                lastTicks = e.Ticks;
                e.deltaTime = (uint)Math.Round(seconds * synth.SampleRate);
                if (e.Tempo > 0)
                {
                    tempo = e.Tempo;
                }
            }
            file.Tracks = new[] { new MidiTrack { MidiEvents = merged.ToArray() } };
            return true;
        }
    }
}
