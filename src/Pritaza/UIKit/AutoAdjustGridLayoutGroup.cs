/*
 * Resizes a GridLayoutGroup's cells so that whole cells exactly fill the padded width, or the
 * height when the grid starts vertically, keeping the aspect ratio of the cell size set in the
 * editor. Awake stores that original cell size and the current rect. Update calls Adjust again
 * only when the rect changes, or every frame while the stored rect is still default. Adjust always
 * works from the stored original size, never from the grid's current size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pritaza.UIKit
{
    [RequireComponent(typeof(GridLayoutGroup))]
    [DisallowMultipleComponent]
    public class AutoAdjustGridLayoutGroup : MonoBehaviour
    {
        private Vector2 cellSize;
        private Rect contentSize;
        
        #region PROTECTED_METHOD
        
        protected void Awake()
        {
            this.cellSize = this.GetComponent<GridLayoutGroup>().cellSize;
            this.contentSize = this.GetComponent<RectTransform>().rect;
            this.Adjust();
        }

        protected void Update()
        {
            var content = this.GetComponent<RectTransform>();
            if (content.rect == this.contentSize && this.contentSize != default)
            {
                return;     
            }
       
            this.contentSize = content.rect;
            this.Adjust();
        }
        
        #endregion
        
        #region PRIVATE_METHOD
        
        private void Adjust()
        {
            var grid = this.GetComponent<GridLayoutGroup>();
            var content = this.GetComponent<RectTransform>().rect;

            if (grid.startAxis == GridLayoutGroup.Axis.Horizontal)
            {
                var width = content.width - (grid.padding.left + grid.padding.right);
                // Example: width 500, cell 100, spacing 10 gives column = floor(510 / 110) = 4;
                // the leftover 500 - 400 - 30 = 70 is split as 17.5 per cell, so cells become
                // 117.5 wide and 4 * 117.5 + 3 * 10 = 500.
                var column = Mathf.FloorToInt((width + grid.spacing.x) / (this.cellSize.x + grid.spacing.x));
                var cellSizeX = (width - (this.cellSize.x * column) - (grid.spacing.x * (column - 1))) / column;

                grid.cellSize = new Vector2(this.cellSize.x + cellSizeX, (this.cellSize.x + cellSizeX) * (this.cellSize.y / this.cellSize.x));
                return;
            }

            {
                // This is the same calculation on the vertical axis: it counts whole rows, spreads
                // the leftover height over them, and scales the width by the original ratio.
                var height = content.height - (grid.padding.top + grid.padding.bottom);
                var row = Mathf.FloorToInt((height + grid.spacing.y) / (this.cellSize.y + grid.spacing.y));
                var cellSizeY = (height - (this.cellSize.y * row) - (grid.spacing.y * (row - 1))) / row;

                grid.cellSize = new Vector2((this.cellSize.y + cellSizeY) * (this.cellSize.x / this.cellSize.y), this.cellSize.y + cellSizeY);
                return;
            }
        }
        
        #endregion
    }
}
