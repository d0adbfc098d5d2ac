using System.Collections.Generic;

namespace Interop
{
    /// <summary>
    /// The names of the engine's saved profiles, in the engine's order, read when the list is
    /// made.
    /// </summary>
    [System.Reflection.DefaultMemberAttribute("Item")]
    public class ProfileNameList : List<string>
    {
        public unsafe ProfileNameList()
        {
            char* szName = stackalloc char[260 /* MAX_PATH */];
            uint count = Module1.DMGetProfileCount();
            for (uint i = 0; i < count; i++)
            {
                if (Module1.DMGetProfileName(i, szName, 260) != 0)
                    Add(new string(szName));
            }
        }
    }
}
