/*
 * Process-wide key/value store shared through Instance, backed by one dictionary.
 */
using System.Collections.Generic;

namespace evdeza.company.outlook.addin.Utils
{
	public class CacheStore
	{
		private Dictionary<string, object> _itmes;
		private CacheStore()
		{
			_itmes = new Dictionary<string, object>();
		}

		/// <summary>
		/// Created once at type initialization; the private constructor makes this the only
		/// instance.
		/// </summary>
		private static CacheStore _instance = new CacheStore();

		public static CacheStore Instance
		{
			get
			{
				return _instance;
			}
		}

		public class Keys
		{
			public const string OneTimePassword = "OneTimePassword";
		}

		/// <summary>
		/// Adds a new key or overwrites the existing one, so repeat keys never throw.
		/// </summary>
		public void AddOrUpdate(string key, object value)
		{
			if (!_itmes.ContainsKey(key)) {
				_itmes.Add(key, value);
			}
			else {
				_itmes[key] = value;
			}
		}
		public void Remove(string key)
		{
			_itmes.Remove(key);
		}

		/// <summary>
		/// A missing key yields null, not an exception, since TryGetValue leaves value at default.
		/// </summary>
		public object this[string key]
		{
			get
			{
				object value;
				_itmes.TryGetValue(key, out value);
				return value;
			}
		}
	}
}
