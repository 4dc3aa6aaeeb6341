/*
 * Contract for deciding whether two objects count as equal by content.
 */
namespace mellevan.web.shared.services.interfaces;

public interface IComparisonService
{
    bool ObjectsAreTheSame(object object1, object object2);
}
