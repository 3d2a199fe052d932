/*
 * Bit flags, combined with OR, picking which kinds of registry change to watch.
 */
using System;
using Microsoft.Win32;

namespace RegistryUtils
{
    [Flags]
    public enum RegChangeNotifyFilter
    {
        Key = 1,
        Attribute = 2,
        Value = 4,
        Security = 8,
    }
}
