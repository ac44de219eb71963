/*
 * Holds up to two pending sounds in shared static fields, each as an id and a volume multiplied by
 * 255 and truncated to int; addAudio fills the slots and reset clears them.
 */
namespace simulador
{
    public class Sounds
    {
        public static int audio1 = 0, audio1_vol = 0;
        public static int audio2 = 0, audio2_vol = 0;
        public static int num_audios = 0;

        public static void addAudio(int audio, float vol)
        {
            // Zero or negative volumes are ignored and not counted.
            if (vol>0){
            // The first accepted sound, or a repeat of slot 1's id, writes slot 1; any other id
            // overwrites slot 2, so a third distinct id replaces the second. num_audios counts
            // every accepted call, repeats included.
            if (num_audios == 0 || audio == audio1)
            {
                audio1 = audio;
                audio1_vol = (int)(vol * 255);
            }
            else 
            {
                audio2 = audio;
                audio2_vol = (int)(vol * 255);
            }
            num_audios++;}
        }

        public static void reset()
        {
            audio1 = 0;
            audio1_vol = 0;
            audio2 = 0;
            audio2_vol = 0;
            num_audios = 0;
        }
    }
}
