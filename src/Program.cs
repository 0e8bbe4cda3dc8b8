using System;
using System.Linq;
using Microsoft.Win32;

/// <summary>
/// Looks up installed programs in the Windows registry's uninstall lists.
/// </summary>
public class Program
{
    public enum ProgramVersion { x86, x64 }

    // true kada neki instalirani program u 32 ili 64 bitnom popisu ima naziv koji sadrži name
    public static bool IsSoftwareInstalled(string name, ProgramVersion version)
    {
        using (RegistryKey baza = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, version == ProgramVersion.x86 ? RegistryView.Registry32 : RegistryView.Registry64))
        using (RegistryKey popis = baza.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"))
        {
            if (popis == null)
                return false;
            return popis.GetSubKeyNames().Any(program =>
            {
                using (RegistryKey kljuc = popis.OpenSubKey(program))
                    return (kljuc?.GetValue("DisplayName")?.ToString() ?? "").IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0;
            });
        }
    }
}
