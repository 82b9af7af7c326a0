using System;
using System.Collections.Generic;
using Brarario.Core.Mods;

namespace Brarario.Core.Prototypes {
  public interface IProtosDbFriend {
    /// <summary>
    /// Ends registration: afterwards the set of protos is fixed.
    /// </summary>
    void LockAndInitializeProtos();
  }

  public class ProtosDb : IProtosDbFriend {
    private readonly Dictionary<Proto.ID, Proto> m_protos = new Dictionary<Proto.ID, Proto>();
    internal readonly HashSet<Type> RegisteredData = new HashSet<Type>();
    private bool m_locked;

    /// <summary>
    /// The mod registers its own protos here; more can be added until the database is locked.
    /// </summary>
    public ProtosDb(DataOnlyMod mod) {
      mod.RegisterPrototypes(new ProtoRegistrator(this, default));
    }

    public T Add<T>(T proto) where T : Proto {
      if (m_locked) {
        throw new InvalidOperationException($"Proto '{proto.Id}' added after the protos were locked.");
      }
      if (!m_protos.TryAdd(proto.Id, proto)) {
        throw new InvalidOperationException($"Proto '{proto.Id}' is registered twice.");
      }
      return proto;
    }

    public T GetOrThrow<T>(Proto.ID id) where T : Proto {
      if (m_protos.TryGetValue(id, out Proto proto) && proto is T typed) {
        return typed;
      }
      throw new KeyNotFoundException($"No {typeof(T).Name} with ID '{id}'.");
    }

    void IProtosDbFriend.LockAndInitializeProtos() {
      m_locked = true;
    }
  }
}
