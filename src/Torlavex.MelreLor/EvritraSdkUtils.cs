/*
 * Helpers that turn native UTF-16 string pointers into managed strings and release callback
 * tables. GetString and IntPtrArrayToStringArray map a zero pointer to null. Both GetStringArray
 * variants read one block of ten pointers from a larger array, skip zero entries, and stop at the
 * first pointer that lies 65535 or more bytes from the last accepted one, or whose read throws.
 * EvritraAdsData uses the generic variant for its tracking-string lists.
 */
using Torlavex.MelreLor.Native;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Torlavex.MelreLor
{
    public class EvritraSdkUtils
    {
        /// <summary>
        /// Reads a null-terminated UTF-16 string; a zero pointer yields null.
        /// </summary>
        public static string GetString(IntPtr intPtr)
        {
            if (intPtr == IntPtr.Zero)
                return null;
            return Marshal.PtrToStringUni(intPtr);
        }

        /// <summary>
        /// Frees a callback table's unmanaged copy and the handle taken on it once no native
        /// instance uses them; either may not have been allocated.
        /// </summary>
        internal static void FreeCallbacks(ref IntPtr cbPtr, ref GCHandle cbHandle)
        {
            // Either part may be unset after a partial setup. The handle is freed only if it is
            // allocated, and cbPtr is reset to zero after it is released.
            if (cbHandle.IsAllocated)
            {
                cbHandle.Free();
            }
            Marshal.FreeHGlobal(cbPtr);
            cbPtr = IntPtr.Zero;
        }

        /// <summary>
        /// IntPtr数组转String 数组
        /// </summary>
        /// <param name="intPtrArray"></param>
        /// <returns></returns>
        public static string[] IntPtrArrayToStringArray(IntPtr[] intPtrArray)
        {
            // Positions are kept: a zero entry becomes null, so the result has the same length as
            // the input.
            string[] stringArray = new string[intPtrArray.Length];
            for (int i = 0; i < intPtrArray.Length; i++)
            {
                if (intPtrArray[i] != IntPtr.Zero)
                {
                    stringArray[i] = Marshal.PtrToStringUni(intPtrArray[i]);
                }
                else
                {
                    stringArray[i] = null;
                }
            }
            return stringArray;
        }

        /// <summary>
        /// 获取字符串数组
        /// </summary>
        /// <param name="adsCaps"></param>
        /// <param name="index"></param>
        /// <returns></returns>

        public static string[] GetStringArray(AdsCaps adsCaps, int index)
        {
            // Reads slots index × 10 through index × 10 + 9 of strSCapsArray, so index 2 reads
            // slots 20 to 29. The first non-zero pointer is always accepted, and each later one
            // must lie within 65535 bytes of the previous accepted pointer.
            List<string> list = new List<string>();
            IntPtr prevIntPtr = IntPtr.Zero;

            int startIndex = index * 10;
            int endIndex = startIndex + 10;

            var array = adsCaps.strSCapsArray;
            for (int i = startIndex; i < endIndex; i++)
            {
                var intPtr = array[i];
                if (intPtr == IntPtr.Zero)
                    continue;
                try
                {
                    if (prevIntPtr == IntPtr.Zero || Math.Abs(intPtr.ToInt64() - prevIntPtr.ToInt64()) < 65535)
                    {
                        prevIntPtr = intPtr;
                        string targetStr = Marshal.PtrToStringUni(intPtr);
                        list.Add(targetStr);
                    }
                    else
                    {
                        break;
                    }
                }
                catch
                {
                    break;
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Uses the same reading rule for any record type: arraySelector picks the pointer array,
        /// and the end is capped at that array's length, so an index whose block starts past the
        /// end yields an empty array.
        /// </summary>
        internal static string[] GetStringArray<T>(
            T data,
            int index,
            Func<T, IntPtr[]> arraySelector)
        {
            List<string> result = new List<string>();
            IntPtr prevPtr = IntPtr.Zero;
            IntPtr[] targetArray = arraySelector(data);

            int startIndex = index * 10;
            int endIndex = Math.Min(startIndex + 10, targetArray.Length);

            for (int i = startIndex; i < endIndex; i++)
            {
                IntPtr currentPtr = targetArray[i];
                if (currentPtr == IntPtr.Zero) continue;

                try
                {
                    if (!IsValidPointerSequence(currentPtr, ref prevPtr))
                        break;

                    result.Add(Marshal.PtrToStringUni(currentPtr));
                }
                catch
                {
                    break;
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// The first pointer is accepted and recorded. After that, with last at 4096, a pointer at
        /// 4352 is accepted and becomes last, while one at 200000 is rejected and last is left
        /// unchanged.
        /// </summary>
        private static bool IsValidPointerSequence(IntPtr current, ref IntPtr last)
        {
            if (last == IntPtr.Zero)
            {
                last = current;
                return true;
            }

            long diff = Math.Abs(current.ToInt64() - last.ToInt64());
            bool isValid = diff < 65535;

            last = isValid ? current : last; // 仅在有效时更新
            return isValid;
        }
    }
}
