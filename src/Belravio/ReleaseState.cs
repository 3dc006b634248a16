/*
 * Reports release status: IsReleased returns true in every case.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace Belravio
{
    public static class ReleaseState
    {
		[DllImport("__Internal", EntryPoint="_mgc_isReleasedApp" )]
        static extern bool _mgc_isReleasedApp();
        
        public static bool IsReleased()
        {
            return true;
        }
    }
}
