using System;
using System.Globalization;
using System.Reflection;
using Brarario.Core.Prototypes;
using Brarario.Core.Utils;
using Brarario.Random.Noise;
using UnityEngine;

namespace Brarario.Unity.Utils {
  /// <summary>
  /// Edits the public fields of an object while the editor shows it. An edit is written into
  /// PendingEdit as "FIELD=VALUE" (as the inspector does); the next Update applies it and raises
  /// OnObjectEdited. A struct value is written as its constructor's arguments ("-32,21" for a
  /// Tile2i), a proto as its ID, and a noise seed may be "random".
  /// </summary>
  [ExecuteInEditMode]
  public class EditedObjectMb : MonoBehaviour {
    public string PendingEdit;

    private object m_edited;
    private ProtosDb m_protosDb;
    private IRandom m_random;

    public event Action<object> OnObjectEdited;

    public void Initialize(object edited, ProtosDb protosDb, IRandom random) {
      m_edited = edited;
      m_protosDb = protosDb;
      m_random = random;
    }

    public void Clear() {
      m_edited = null;
      PendingEdit = null;
    }

    private void Update() {
      if (string.IsNullOrEmpty(PendingEdit) || m_edited == null) {
        return;
      }
      string edit = PendingEdit;
      PendingEdit = null;
      int eq = edit.IndexOf('=');
      FieldInfo field = eq < 0 ? null : m_edited.GetType().GetField(edit.Substring(0, eq).Trim());
      if (field == null) {
        Debug.LogError($"No field of {m_edited.GetType().Name} to edit in '{edit}'.");
        return;
      }
      try {
        field.SetValue(m_edited, parse(field.FieldType, edit.Substring(eq + 1).Trim()));
      }
      catch (Exception e) {
        Debug.LogError($"Cannot apply '{edit}': {e.GetBaseException().Message}");
        return;
      }
      OnObjectEdited?.Invoke(m_edited);
    }

    private object parse(Type type, string value) {
      if (typeof(Proto).IsAssignableFrom(type)) {
        return m_protosDb.GetOrThrow<Proto>(new Proto.ID(value));
      }
      if (type == typeof(SimplexNoise2dSeed) && value == "random") {
        return new SimplexNoise2dSeed(Fix32.FromRaw((int)(m_random.NextUlong() >> 48)), Fix32.FromRaw((int)(m_random.NextUlong() >> 48)));
      }
      if (type.IsEnum) {
        return Enum.Parse(type, value);
      }
      if (type == typeof(Fix32)) {
        return Fix32.FromDouble(double.Parse(value, CultureInfo.InvariantCulture));
      }
      if (type == typeof(Percent)) {
        return Percent.FromInt(int.Parse(value, CultureInfo.InvariantCulture));
      }
      if (type.IsPrimitive) {
        return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
      }
      string[] parts = value.Split(',');
      ConstructorInfo ctor = Array.Find(type.GetConstructors(), c => c.GetParameters().Length == parts.Length)
        ?? throw new FormatException($"{type.Name} is not written with {parts.Length} values.");
      ParameterInfo[] parameters = ctor.GetParameters();
      var args = new object[parts.Length];
      for (int i = 0; i < parts.Length; i++) {
        args[i] = parse(parameters[i].ParameterType, parts[i].Trim());
      }
      return ctor.Invoke(args);
    }
  }
}
