namespace Patch
{
    public class CommandValue
    {
        //Set Language based on -locale value
        //Disable UI on install for silent installation

        public static string Language = "";
        /// <summary>
        /// When true, no window is shown and the process exits with 0 or -1 after installing.
        /// </summary>
        public static bool SilentMode = false;
        
    }
}
