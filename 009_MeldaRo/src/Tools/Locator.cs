/*
 * Keeps one process-wide object per registered type in a static dictionary. RegisterService<T>
 * stores an instance under typeof(T), and GetService<T> hands it back.
 */
using System;
using System.Collections.Generic;

namespace MeldaRo.Tools
{
    public static class Locator
    {
        private static Dictionary<Type, object> myServices = new Dictionary<Type, object>();

        /// <summary>
        /// A second registration for the same T throws. The instance is stored without checking
        /// that it is a T.
        /// </summary>
        public static void RegisterService<T>( object instance )
        {
            if ( myServices.ContainsKey( typeof( T ) ) )
            {
                throw new Exception( string.Format( "Service of type {0} already registered", typeof( T ).ToString() ) );
            }
            myServices.Add( typeof( T ), instance );
        }

        /// <summary>
        /// Returns default(T), which is null for reference types, when T was never registered or
        /// the stored object is not a T. For example, registering a string under IDisposable makes
        /// GetService&lt;IDisposable&gt;() return null.
        /// </summary>
        public static T GetService<T>()
        {
            if ( myServices.ContainsKey( typeof( T ) ) )
            {
                object instance = myServices[typeof( T )];
                if ( instance is T )
                {
                    return ( T )instance;
                }
            }
            return default( T );
        }
    }
}
