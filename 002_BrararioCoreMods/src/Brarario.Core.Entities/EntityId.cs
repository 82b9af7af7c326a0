/*
 * Wraps an int as an entity id with value equality.
 */
namespace Brarario.Core.Entities {
  public readonly record struct EntityId(int Value);
}
