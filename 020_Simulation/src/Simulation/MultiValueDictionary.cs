using System.Collections.Generic;


namespace MeldaRo.Simulation
{
	/// <summary>
	///     Dictionary that maps one key to a list of values (e.g. one IO hash to all port view models sharing it).
	/// </summary>
	/// <typeparam name="TKey">The key type.</typeparam>
	/// <typeparam name="TValue">The value type.</typeparam>
	internal sealed class MultiValueDictionary<TKey, TValue>
	{
		private readonly Dictionary<TKey, List<TValue>> myDictionary = new Dictionary<TKey, List<TValue>>();

		public IEnumerable<TValue> this[ TKey key ]
		{
			get
			{
				return myDictionary[key];
			}
		}

		public IEnumerable<IEnumerable<TValue>> Values
		{
			get
			{
				return myDictionary.Values;
			}
		}

		public void Add( TKey key, TValue value )
		{
			List<TValue> values;
			if ( !myDictionary.TryGetValue( key, out values ) )
			{
				values = new List<TValue>();
				myDictionary.Add( key, values );
			}

			values.Add( value );
		}

		public bool ContainsKey( TKey key )
		{
			return myDictionary.ContainsKey( key );
		}
	}
}
