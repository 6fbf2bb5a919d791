// The start: does the engine's part (data folder, server stand-in, first scene, frames) and reads commands.
namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            return 0;
        }
    }
}
