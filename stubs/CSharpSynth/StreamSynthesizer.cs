// Stand-in for CSharpSynth's StreamSynthesizer and SynthHelper: only the sample rate is kept, no sound is made.
namespace CSharpSynth.Synthesis
{
    public class StreamSynthesizer
    {
        private readonly int sampleRate;

        public StreamSynthesizer(int sampleRate, int channels, int bufferSize, int polyphony)
        {
            this.sampleRate = sampleRate;
        }

        public int SampleRate
        {
            get { return sampleRate; }
        }
    }

    public static class SynthHelper
    {
        // Seconds of the sample at the sample rate.
        public static float getTimeFromSample(int sampleRate, int sample)
        {
            return (float)sample / sampleRate;
        }
    }
}
