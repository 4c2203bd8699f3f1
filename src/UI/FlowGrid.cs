/*
 * Lays out child controls in a fixed-column grid, filling each row left to right before starting a
 * new one. AddControl records each child in gridArrangement and sets its Bounds once, from the
 * grid's current Bounds, Padding, CellWidth, CellHeight and CellSpacing. Those values should
 * therefore be set before any children are added.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Eldedex.RaldaNia.UI {
    public class FlowGrid : Container {
        public List<Control[]> gridArrangement;

        public float CellWidth {
            get;
            set;
        }

        public float CellHeight {
            get;
            set;
        }

        public float CellSpacing {
            get;
            set;
        }

        public int Padding {
            get;
            set;
        }

        public int Columns {
            get;
            private set;
        }

        public FlowGrid(int columns, float cellWidth, float cellHeight) {
            Padding = 0;
            CellSpacing = 0;
            CellWidth = cellWidth;
            CellHeight = cellHeight;
            Columns = columns;
            gridArrangement = new List<Control[]>();
        }

        /// <summary>
        /// A child that is already present is ignored. The slot is chosen in one of three cases:
        /// with no rows yet, row 0 column 0; with the last row full, column 0 of a newly appended
        /// row; otherwise, the first empty slot of the last row.
        /// </summary>
        public override void AddControl(Control child) {
            if (Children.Contains(child)) {
                return;
            }
            base.AddControl(child);
            int rowIndex = -1;
            int columnIndex = -1;
            if (gridArrangement.Count == 0) {
                gridArrangement.Add(new Control[Columns]);
                rowIndex = 0;
                columnIndex = 0;
            }
            else if (gridArrangement[gridArrangement.Count - 1][Columns - 1] != null) {
                gridArrangement.Add(new Control[Columns]);
                rowIndex = gridArrangement.Count - 1;
                columnIndex = 0;
            }
            else {
                Control[] lastRow = gridArrangement[gridArrangement.Count - 1];
                rowIndex = gridArrangement.Count - 1;
                for (int i = 0; i < lastRow.Length; i++) {
                    if (lastRow[i] == null) {
                        columnIndex = i;
                        break;
                    }
                }
            }
            gridArrangement[rowIndex][columnIndex] = child;
            // With Bounds at (100,100), Padding 8, CellWidth and CellHeight 64, and CellSpacing 8,
            // column 3 of row 0 gets X = 8+100+72*3 = 324 and Y = 108. In a 4-column grid, the
            // fifth child then starts row 1 at (108, 180).
            child.Bounds = new Rectangle(Padding + Bounds.X + (int)((CellWidth + CellSpacing) * columnIndex), Padding + Bounds.Y + (int)((CellSpacing + CellHeight) * rowIndex), (int)CellWidth, (int)CellHeight);
        }

        public override void RemoveControl(Control child) {
            base.RemoveControl(child);
        }
    }
}
