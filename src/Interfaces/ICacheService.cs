/*
 * Typed cache contract: keys built from a format and parts, then add, read, remove.
 */
namespace mellevan.web.shared.services.interfaces;

public interface ICacheService
{
    T AddItem<T>(string key, T value) where T : class;
    T GetItem<T>(string key) where T : class;
    string GetItemKey(string key, params object[] keyParts);
    void RemoveItem(string key);
}
