/*
 * Reads a typed setting from a registry key and falls back to the entry for the same key name in
 * UserConfiguration.DEFAULTS when the value is absent. It converts bool and the
 * CheckForUpdatesInterval, ProxyUsage and TerminalTypes enums explicitly, and casts any other type
 * directly. If an exception is thrown, it logs the error and converts the default the same way
 * instead.
 */
using System;
using Microsoft.Win32;
using NLog;
using MeldaRo.Global.Contracts;

namespace MeldaRo.Tools
{
    public static class RegistryKeyExtensions
    {
        // The private logger
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Extension method called on a registry key. It will return the value that is stored in the registry, falling back
        /// to the default defined in UserConfiguration.DEFAULTS
        /// </summary>
        public static T GetValue<T>(this RegistryKey objRegistry, string strKey)
        {
            try
            {
                if (typeof(T) == typeof(bool))
                {
                    // The stored value is cast to string before Convert.ToBoolean, so it must be
                    // saved as text such as "True". A DWORD value fails the cast and goes to the
                    // catch.
                    return (T)Convert.ChangeType(Convert.ToBoolean((string)objRegistry.GetValue(strKey, UserConfiguration.DEFAULTS[strKey])), typeof(T));
                }

                if (typeof(T) == typeof(UserConfiguration.CheckForUpdatesInterval))
                {
                    // Convert.ToInt32 accepts both a stored number and a numeric string, and the
                    // result is cast to the enum. A number with no named member still yields an
                    // enum value rather than an error.
                    return (T)Convert.ChangeType((UserConfiguration.CheckForUpdatesInterval)Convert.ToInt32(objRegistry.GetValue(strKey, (int)UserConfiguration.DEFAULTS[strKey])), typeof(T));
                }

                if (typeof(T) == typeof(UserConfiguration.ProxyUsage))
                {
                    return (T)Convert.ChangeType((UserConfiguration.ProxyUsage)Convert.ToInt32(objRegistry.GetValue(strKey, (int)UserConfiguration.DEFAULTS[strKey])), typeof(T));
                }

                if(typeof(T) == typeof(TerminalTypes))
                {
                    return (T)Convert.ChangeType((TerminalTypes)Convert.ToInt32(objRegistry.GetValue(strKey, (int)UserConfiguration.DEFAULTS[strKey])), typeof(T));
                }

                // Any other type gets a direct unboxing cast, which throws unless the stored type
                // is exactly T. For example, a DWORD read as long throws here and goes to the
                // catch.
                return (T)objRegistry.GetValue(strKey, UserConfiguration.DEFAULTS[strKey]);
            }
            catch (Exception e)
            {
                // The catch mirrors the branches above but converts only the DEFAULTS entry and
                // ignores the registry.
                Logger.Error(e, "Could not read registry key {0}. Returning default \nOriginal Message: {1}", strKey, e.Message);

                if (typeof(T) == typeof(bool))
                {
                    return (T)Convert.ChangeType(Convert.ToBoolean(UserConfiguration.DEFAULTS[strKey]), typeof(T));
                }

                if (typeof(T) == typeof(UserConfiguration.CheckForUpdatesInterval))
                {
                    return (T)Convert.ChangeType((UserConfiguration.CheckForUpdatesInterval)Convert.ToInt32(UserConfiguration.DEFAULTS[strKey]), typeof(T));
                }

                if (typeof(T) == typeof(UserConfiguration.ProxyUsage))
                {
                    return (T)Convert.ChangeType((UserConfiguration.ProxyUsage)Convert.ToInt32(UserConfiguration.DEFAULTS[strKey]), typeof(T));
                }

                if(typeof(T) == typeof(TerminalTypes))
                {
                    return (T)Convert.ChangeType((TerminalTypes)Convert.ToInt32(UserConfiguration.DEFAULTS[strKey]), typeof(T));
                }

                // Unlike the try path, this uses Convert.ChangeType, so a default of another
                // convertible type, such as an int for a long T, can still be returned.
                return (T)Convert.ChangeType(UserConfiguration.DEFAULTS[strKey], typeof(T));
            }
        }
    }
}
