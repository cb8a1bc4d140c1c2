// Stand-in for the microphone (a sound input device): Level is the current sound level, 0 to 100,
// silent unless something sets it.
namespace Microphone
{
    public static class Microphone
    {
        public static int Level { get; set; }
    }
}
