/*
 * Keeps a list of horizontal (type 10) and vertical (type 20) guide lines. It finds the line under
 * a point and snaps points to nearby lines, both using a tolerance of Page.touchSize pixels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Solution {
    /// <summary>
    /// 辅助线：type 10 是横线（y = value），type 20 是竖线（x = value）。
    /// </summary>
    public class GridLine {
        public class Item {
            public int type;
            public int value;
        }
        public List<Item> items = new List<Item>();
        public Item current = null;     //鼠标下或正在拖动的辅助线
        public void addH(int y) {
            Item item = new Item();
            item.type = 10;
            item.value = y;
            items.Add(item);
        }
        public void addV(int x) {
            Item item = new Item();
            item.type = 20;
            item.value = x;
            items.Add(item);
        }
        /// <summary>
        /// Returns the first line in list order within touch distance. A horizontal line tests only
        /// y and a vertical line only x, so any point along the line's length hits it.
        /// </summary>
        public Item getItemByXY(int x, int y) {
            for (int i = 0; i < items.Count; i++) {
                if (items[i].type == 10 && Math.Abs(y - items[i].value) <= Page.touchSize) return items[i];
                if (items[i].type == 20 && Math.Abs(x - items[i].value) <= Page.touchSize) return items[i];
            }
            return null;
        }
        /// <summary>
        /// 点吸附到辅助线：X、Y是吸附后的坐标，Width>0表示X吸附了，Height>0表示Y吸附了。
        /// </summary>
        public Rectangle adjustPoint(int x, int y) {
            // Width and Height start at 0 and act as flags, so each axis snaps to the first
            // matching line only. For example, with touchSize 3, lines x=100 and x=102 and point
            // x=101 give X=100, Width=1.
            Rectangle result = new Rectangle(x, y, 0, 0);
            for (int i = 0; i < items.Count; i++) {
                if (items[i].type == 20 && result.Width == 0 && Math.Abs(x - items[i].value) <= Page.touchSize) {
                    result.X = items[i].value;
                    result.Width = 1;
                }
                if (items[i].type == 10 && result.Height == 0 && Math.Abs(y - items[i].value) <= Page.touchSize) {
                    result.Y = items[i].value;
                    result.Height = 1;
                }
            }
            return result;
        }
    }
}
