namespace Brarario.Base {
  public class BaseMod { }
}
