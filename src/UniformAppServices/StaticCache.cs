using System.Collections;

namespace GALRENO.UniformAppServices
{
	/// <summary>
	/// A keyed cache held in a static field by its owner, so it lives as long as the process.
	/// Reads and writes are safe across threads.
	/// </summary>
	public class StaticCache
	{
		private Hashtable m_htCache = Hashtable.Synchronized(new Hashtable());

		public Hashtable Hashtable
		{
			get { return m_htCache; }
		}

		/// <summary>
		/// Adds the object, or replaces the one already cached under the key.
		/// </summary>
		public void AddObjectToCache(object key, object obj)
		{
			m_htCache[key] = obj;
		}

		/// <summary>
		/// Null when nothing is cached under the key.
		/// </summary>
		public object GetCachedObject(object key)
		{
			return m_htCache[key];
		}
	}
}
