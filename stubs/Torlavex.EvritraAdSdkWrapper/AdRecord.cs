/*
 * Part of the stand-in for the native ad SDK wrapper, which is not served here: one ad record in
 * the native layout of Torlavex.MelreLor.Native.AdsData, as pointer-sized slots.
 */
using System;
using System.Runtime.CompilerServices;

namespace EvritraAdSdkWrapper
{
    [InlineArray(AdRecords.SlotCount)]
    internal struct AdRecord
    {
        private IntPtr _slot;
    }
}
