namespace Brarario.Core.Mods {
  public class CoreMod { }
}
