/*
 * Builds a table whose header holds column titles and whose rows are placed one under another at a
 * fixed row height. The table's own height follows the row count. Each TxtColumn records its left
 * edge, width and alignment, plus its cells in row order. Columns should therefore be added before
 * rows, because AddRow makes a cell only for the columns that exist at that moment. A row click
 * runs select, which moves a single highlight, and then raises the selection and double-click
 * actions with the row's index.
 */
using System;
using Brarario.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Brarario.Unity.UiFramework.Components.Table {
  /// <summary>
  /// Rows of text cells under a header of column titles. Clicking a row selects it; a double click
  /// also reports it as double-clicked.
  /// </summary>
  public class Table : UiComponent {
    private const float HEADER_HEIGHT = 30f;

    private readonly Panel m_header;
    private readonly Lyst<TxtColumn> m_columns = new Lyst<TxtColumn>();
    private readonly Lyst<Row> m_rows = new Lyst<Row>();
    private float m_rowHeight = 30f;
    private Action<int> m_onItemSelected;
    private Action<int> m_onItemDoubleClicked;
    /// <summary>
    /// −1 means no row is selected.
    /// </summary>
    private int m_selected = -1;

    public Table(IUiElement parent) : base("Table", parent) {
      m_header = new Panel("Header", this).PutToTopOf(this, HEADER_HEIGHT);
      // An empty table is exactly the header's height.
      updateHeight();
    }

    public int RowsCount => m_rows.Count;

    public Table SetCustomRowHeight(float height) {
      // AddRow reads this value, so it affects only rows added afterwards.
      m_rowHeight = height;
      return this;
    }

    public Table SetOnItemSelected(Action<int> onItemSelected) {
      m_onItemSelected = onItemSelected;
      return this;
    }

    public Table SetOnItemDoubleClicked(Action<int> onItemDoubleClicked) {
      m_onItemDoubleClicked = onItemDoubleClicked;
      return this;
    }

    public TxtColumn AddTextColumn(string title, float width, TextAnchor alignment = TextAnchor.MiddleLeft) {
      // The left edge is the sum of the earlier widths; after columns 100 and 50 wide, the third
      // starts at 150.
      float left = 0;
      foreach (TxtColumn c in m_columns) {
        left += c.Width;
      }
      var column = new TxtColumn(left, width, alignment);
      new Txt("Title", m_header).SetText(title).SetAlignment(alignment).PutToLeftOf(m_header, width, Offset.Left(left));
      m_columns.Add(column);
      return column;
    }

    public void ClearCurrentSelection() => select(-1);

    public void RemoveAllRows() {
      foreach (Row row in m_rows) {
        // Destroying a row's GameObject also removes its cells, which are its children.
        UnityEngine.Object.Destroy(row.GameObject);
      }
      m_rows.Clear();
      foreach (TxtColumn column in m_columns) {
        column.Cells.Clear();
      }
      m_selected = -1;
      updateHeight();
    }

    public void AddRows(int count, bool alternateBackground = true) {
      for (int i = 0; i < count; i++) {
        AddRow(null, alternateBackground);
      }
    }

    /// <summary>
    /// Adds a row with an empty cell per column; onRowAdded gets its index and the row.
    /// alternateBackground shades every other row.
    /// </summary>
    public void AddRow(Action<int, Row> onRowAdded, bool alternateBackground = true) {
      int index = m_rows.Count;
      var row = new Row(this, index);
      // Each row sits below the header and the rows before it; index 2 with height 30 starts 30 +
      // 60 = 90 from the top.
      row.PutToTopOf(this, m_rowHeight, Offset.Top(HEADER_HEIGHT + index * m_rowHeight));
      row.Background.color = (alternateBackground && index % 2 == 1 ? (ColorRgba)0x2A2A2A : (ColorRgba)0x323232).ToColor();
      // The closure captures index, so each row reports its own position. Selection comes before
      // the actions, and a double click raises both the selected and the double-clicked action.
      row.Pointer.OnClick += e => {
        select(index);
        m_onItemSelected?.Invoke(index);
        if (e.clickCount == 2) {
          m_onItemDoubleClicked?.Invoke(index);
        }
      };
      foreach (TxtColumn column in m_columns) {
        column.Cells.Add(new Txt("Cell", row).SetAlignment(column.Alignment).PutToLeftOf(row, column.Width, Offset.Left(column.Left)));
      }
      m_rows.Add(row);
      updateHeight();
      onRowAdded?.Invoke(index, row);
    }

    private void select(int index) {
      // The bounds check keeps a stale selection from indexing past the rows.
      if (m_selected >= 0 && m_selected < m_rows.Count) {
        m_rows[m_selected].Highlight.SetActive(false);
      }
      m_selected = index;
      if (index >= 0) {
        m_rows[index].Highlight.SetActive(true);
      }
    }

    /// <summary>
    /// Header plus one row height per row, for example 30 + 3·30 = 120.
    /// </summary>
    private void updateHeight() => this.SetHeight(HEADER_HEIGHT + m_rows.Count * m_rowHeight);
  }

  public class TxtColumn {
    internal readonly float Left;
    internal readonly float Width;
    internal readonly TextAnchor Alignment;
    internal readonly Lyst<Txt> Cells = new Lyst<Txt>();

    internal TxtColumn(float left, float width, TextAnchor alignment) {
      Left = left;
      Width = width;
      Alignment = alignment;
    }

    /// <summary>
    /// row indexes this column's cells, which line up with the table's row indices.
    /// </summary>
    public void UpdateCell(int row, string text) => Cells[row].SetText(text);
  }

  public class Row : UiComponent {
    internal readonly Image Background;
    internal readonly GameObject Highlight;

    internal Row(Table table, int index) : base("Row" + index, table) {
      Background = GameObject.AddComponent<Image>();
      Highlight = new Panel("Selected", this).SetBackground((ColorRgba)0x4A5A6A).PutTo(this).GameObject;
      Highlight.SetActive(false);
    }
  }
}
