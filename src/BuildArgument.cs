namespace Patch
{
    public class BuildArgument
    {
        //The patch version must greater or equal to this value
        //The patch can not be installed to the greater version platform
        public const bool PlatformX64Only = true;
        public const string ProductRegistry = @"SOFTWARE\Melnonia\ActiveImage Protector";
        public const string ProductName = "ActiveImage Protector 2022";
        public const string ProductMinVersion = "7.8.2.10540";
        public const string ProductMaxVersion = "7.8.2.10540";
        public const string AgentName = "AipService.exe";
        public const string AgentMinVersion = "7.8.2.10540";
        public const string AgentMaxVersion = "7.8.2.10540";
        /// <summary>
        /// Four dot-separated numeric parts like the product versions.
        /// </summary>
        public const string PatchVersion = "26.11.27.2";
        /// <summary>
        /// Empty means the patch requires no earlier patch.
        /// </summary>
        public const string PatchDependVersion = "";
        public const string PatchName = "ActiveImage Protector 2022 Patch";
        public const bool RebootPC = false;
        public const bool UpdatePatchIni = true;
    }
}
