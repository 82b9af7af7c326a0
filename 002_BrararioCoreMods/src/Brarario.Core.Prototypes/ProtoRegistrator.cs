using System;
using System.Reflection;
using Brarario.Collections.ImmutableCollections;
using Brarario.Core;

namespace Brarario.Core.Prototypes {
  /// <summary>
  /// A class of a mod that registers a group of protos.
  /// </summary>
  public interface IModData {
    void RegisterData(ProtoRegistrator registrator);
  }

  /// <summary>
  /// Mod data that registers products; found in an assembly by <see cref="ProtoRegistrator.RegisterAllProducts"/>.
  /// </summary>
  public interface IProductsData : IModData { }

  public class ProtoRegistrator {
    public readonly ProtosDb PrototypesDb;
    /// <summary>
    /// The configs of the game being started, for data whose protos depend on them.
    /// </summary>
    public readonly ImmutableArray<IConfig> Configs;

    public ProtoRegistrator(ProtosDb protosDb, ImmutableArray<IConfig> configs) {
      PrototypesDb = protosDb;
      Configs = configs;
    }

    public void RegisterAllProducts(Assembly assembly) {
      foreach (Type type in assembly.GetTypes()) {
        if (typeof(IProductsData).IsAssignableFrom(type) && !type.IsAbstract) {
          registerData(type);
        }
      }
    }

    public void RegisterData<T>() where T : IModData, new() {
      registerData(typeof(T));
    }

    /// <summary>
    /// Each data class registers once per database, so mods that share an assembly can each ask for it.
    /// </summary>
    private void registerData(Type type) {
      if (PrototypesDb.RegisteredData.Add(type)) {
        ((IModData)Activator.CreateInstance(type)).RegisterData(this);
      }
    }
  }
}
