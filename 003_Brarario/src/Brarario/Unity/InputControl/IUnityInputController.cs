/*
 * Declares no members, so implementing it adds no obligations to a class.
 */
namespace Brarario.Unity.InputControl {
  public interface IUnityInputController { }
}
