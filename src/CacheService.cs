/*
 * Wraps an injected IMemoryCache for typed storage by string key and builds keys from format
 * strings.
 */
using mellevan.web.shared.services.interfaces;
using Microsoft.Extensions.Caching.Memory;

namespace mellevan.web.shared.services;

public class CacheService : ICacheService
{
    private IMemoryCache _memoryCache;

    public CacheService(IMemoryCache memoryCache)
    {
        _memoryCache = memoryCache;
    }

    public T AddItem<T>(string key, T value) where T : class
    {
        return _memoryCache.Set(key, value);
    }

    public T GetItem<T>(string key) where T : class
    {        
        // Returns null when the key is absent or holds a different type.
        return _memoryCache.Get(key) as T;
    }

    public string GetItemKey(string key, params object[] keyParts)
    {
        if (keyParts == null)
        {
            return key;
        }

        // Fills placeholders, e.g. "user_{0}" with 42 gives "user_42"; only a null array returns
        // the key unchanged.
        return string.Format(key, keyParts);
    }

    public void RemoveItem(string key)
    {
        _memoryCache.Remove(key);
    }
}
