/*
 * Treats two objects as equal when Json.NET serializes them to identical JSON text, regardless of
 * their runtime types.
 */
using mellevan.web.shared.services.interfaces;
using Newtonsoft.Json;

namespace mellevan.web.shared.services;

public class ComparisonService : IComparisonService
{
    public bool ObjectsAreTheSame(object object1, object object2)
    {
        string? object1Json = JsonConvert.SerializeObject(object1);
        string? object2Json = JsonConvert.SerializeObject(object2);

        return object1Json == object2Json;
    }
}
