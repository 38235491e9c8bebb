/*
 * Maps a Windows PC/SC reader-state integer onto the library's SCardState enum through a single
 * extension method on int.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using PCSC;
using VelvoVex.Core.SmartCard.Pcscsharp.Model;

namespace TMClientWPF.Models.Card
{
    static class IntExt
    {
        /// <summary>
        /// Converts the given integer into a <see cref="SCardState"/> enumerator
        /// </summary>
        /// <param name="value">value must be a supported <see cref="SCardStateWindows"/> value</param>
        /// <exception cref="ArgumentOutOfRangeException"/>
        public static SCardState ConvertToSCardState(this int value)
        {
            // Check whether int is proper flag
            switch ((SCardStateWindows)value)
            {
                // The int is cast to SCardStateWindows and compared against exactly seven named
                // members, each mapped to the SCardState member of the same name.
                case SCardStateWindows.Unknown:
                    return SCardState.Unknown;

                case SCardStateWindows.Absent:
                    return SCardState.Absent;

                case SCardStateWindows.Present:
                    return SCardState.Present;

                case SCardStateWindows.Swallowed:
                    return SCardState.Swallowed;

                case SCardStateWindows.Powered:
                    return SCardState.Powered;

                case SCardStateWindows.Negotiable:
                    return SCardState.Negotiable;

                case SCardStateWindows.Specific:
                    return SCardState.Specific;

                // Any other value, including bit combinations that equal no listed member, throws
                // instead of falling back to a default state.
                default:
                    throw new ArgumentOutOfRangeException(nameof(value), "Unsupported CardReaderState value. See https://msdn.microsoft.com/en-us/library/cc242847.aspx for supported values.");
            }
        }
    }
}
