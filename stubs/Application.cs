// Stand-in for Unity's Application: Quit only asks the host loop to stop.
namespace UnityEngine
{
    public static class Application
    {
        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }
}
