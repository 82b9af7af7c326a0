using System;
using System.Collections.Generic;

namespace Brarario.Core.Syncers {
  /// <summary>
  /// Collects observers of values; the built updater calls an observer's action on the first
  /// update and then whenever its observed value changes. A class, so helpers that get it by value
  /// register on the same builder.
  /// </summary>
  public class UpdaterBuilder {
    private readonly List<Action> m_checks = new List<Action>();

    public static UpdaterBuilder Start() => new UpdaterBuilder();

    public Observer<T> Observe<T>(Func<T> provider) => new Observer<T>(this, provider);

    public IUiUpdater Build(SyncFrequency frequency = SyncFrequency.EveryFrame) => new Updater(m_checks.ToArray());

    public class Observer<T> {
      private readonly UpdaterBuilder m_builder;
      private readonly Func<T> m_provider;

      internal Observer(UpdaterBuilder builder, Func<T> provider) {
        m_builder = builder;
        m_provider = provider;
      }

      public void Do(Action<T> action) {
        bool hasValue = false;
        T last = default;
        m_builder.m_checks.Add(() => {
          T value = m_provider();
          if (hasValue && EqualityComparer<T>.Default.Equals(value, last)) {
            return;
          }
          hasValue = true;
          last = value;
          action(value);
        });
      }
    }

    private class Updater : IUiUpdater {
      private readonly Action[] m_checks;

      public Updater(Action[] checks) {
        m_checks = checks;
      }

      public void Update() {
        foreach (Action check in m_checks) {
          check();
        }
      }
    }
  }
}
