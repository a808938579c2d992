// Stand-in for the ExtendedListViews control library (TreeListView, TreeListNode, ToggleColumnHeader,
// ContainerListViewItem), which no registry serves. Own code written from the program's calls only:
// a header with columns, one row per visible node (indent, expand mark, image, text, sub-items),
// controls in cells, single selection, expand/collapse, vertical scrolling and column resizing.
// Colour, menu and look properties are only kept.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace ExtendedListViews
{
    public enum ColumnScaleStyle
    {
        None,
        Slide
    }

    public class ToggleColumnHeader
    {
        internal TreeListView owner;
        private string text = "";
        private int width = 90;

        public bool Hovered;
        public Image Image;
        public int Index;
        public bool Pressed;
        public ColumnScaleStyle ScaleStyle;
        public bool Selected;
        public HorizontalAlignment TextAlign = HorizontalAlignment.Left;
        public bool Visible = true;

        public string Text
        {
            get { return text; }
            set { text = value; if (owner != null) owner.Changed(); }
        }

        public int Width
        {
            get { return width; }
            set { width = value; if (owner != null) owner.Changed(); }
        }
    }

    public class ToggleColumnHeaderCollection
    {
        private TreeListView owner;
        private ArrayList list = new ArrayList();

        internal ToggleColumnHeaderCollection(TreeListView owner)
        {
            this.owner = owner;
        }

        public void AddRange(ToggleColumnHeader[] columns)
        {
            foreach (ToggleColumnHeader column in columns)
            {
                column.owner = owner;
                list.Add(column);
            }
            owner.Changed();
        }

        public int Count
        {
            get { return list.Count; }
        }

        public ToggleColumnHeader this[int index]
        {
            get { return (ToggleColumnHeader)list[index]; }
        }
    }

    public class ContainerSubListViewItem
    {
        internal ContainerListViewItem owner;
        private string text = "";
        private Control itemControl;

        public string Text
        {
            get { return text; }
            set { text = value; if (owner != null) owner.Changed(); }
        }

        public Control ItemControl
        {
            get { return itemControl; }
            set { itemControl = value; if (owner != null) owner.Changed(); }
        }
    }

    public class ContainerSubListViewItemCollection
    {
        private ContainerListViewItem owner;
        private ArrayList list = new ArrayList();

        internal ContainerSubListViewItemCollection(ContainerListViewItem owner)
        {
            this.owner = owner;
        }

        public ContainerSubListViewItem Add(string text)
        {
            ContainerSubListViewItem item = new ContainerSubListViewItem();
            item.Text = text;
            return Add(item);
        }

        public ContainerSubListViewItem Add(Control control)
        {
            ContainerSubListViewItem item = new ContainerSubListViewItem();
            item.ItemControl = control;
            return Add(item);
        }

        private ContainerSubListViewItem Add(ContainerSubListViewItem item)
        {
            item.owner = owner;
            list.Add(item);
            owner.Changed();
            return item;
        }

        public int Count
        {
            get { return list.Count; }
        }

        public ContainerSubListViewItem this[int index]
        {
            get { return (ContainerSubListViewItem)list[index]; }
        }
    }

    public class ContainerListViewItem
    {
        private string text = "";
        private int imageIndex = -1;
        private ContainerSubListViewItemCollection subItems;

        public ContainerListViewItem()
        {
            subItems = new ContainerSubListViewItemCollection(this);
        }

        public string Text
        {
            get { return text; }
            set { text = value; Changed(); }
        }

        public int ImageIndex
        {
            get { return imageIndex; }
            set { imageIndex = value; Changed(); }
        }

        public ContainerSubListViewItemCollection SubItems
        {
            get { return subItems; }
        }

        internal virtual void Changed()
        {
        }
    }

    public class TreeListNode : ContainerListViewItem
    {
        internal TreeListView tree;
        internal TreeListNode parent;
        internal bool expanded;
        private TreeListNodeCollection nodes;

        public TreeListNode()
        {
            nodes = new TreeListNodeCollection(this, null);
        }

        public TreeListNodeCollection Nodes
        {
            get { return nodes; }
        }

        public void Expand()
        {
            expanded = true;
            Changed();
        }

        public void Collapse()
        {
            expanded = false;
            Changed();
        }

        internal void ExpandAll()
        {
            expanded = true;
            foreach (TreeListNode node in nodes)
                node.ExpandAll();
        }

        internal void SetTree(TreeListView tree)
        {
            this.tree = tree;
            foreach (TreeListNode node in nodes)
                node.SetTree(tree);
        }

        internal override void Changed()
        {
            if (tree != null) tree.Changed();
        }
    }

    public class TreeListNodeCollection : IEnumerable
    {
        private TreeListNode ownerNode;
        private TreeListView ownerTree;
        private ArrayList list = new ArrayList();

        internal TreeListNodeCollection(TreeListNode ownerNode, TreeListView ownerTree)
        {
            this.ownerNode = ownerNode;
            this.ownerTree = ownerTree;
        }

        private TreeListView Tree
        {
            get { return ownerTree != null ? ownerTree : ownerNode.tree; }
        }

        private void Changed()
        {
            if (Tree != null) Tree.Changed();
        }

        public int Add(TreeListNode node)
        {
            node.parent = ownerNode;
            node.SetTree(Tree);
            int i = list.Add(node);
            Changed();
            return i;
        }

        public void Remove(TreeListNode node)
        {
            list.Remove(node);
            node.parent = null;
            TreeListView tree = Tree;
            node.SetTree(null);
            if (tree != null) tree.Changed();
        }

        public void Clear()
        {
            TreeListView tree = Tree;
            foreach (TreeListNode node in list)
            {
                node.parent = null;
                node.SetTree(null);
            }
            list.Clear();
            if (tree != null) tree.Changed();
        }

        public int Count
        {
            get { return list.Count; }
        }

        public TreeListNode this[int index]
        {
            get { return (TreeListNode)list[index]; }
        }

        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }

    public class SelectedTreeListNodeCollection
    {
        internal ArrayList list = new ArrayList();

        public int Count
        {
            get { return list.Count; }
        }

        public TreeListNode this[int index]
        {
            get { return (TreeListNode)list[index]; }
        }
    }

    public class TreeListView : Control
    {
        private const int HeaderHeight = 20;
        private const int Indent = 16;

        private ToggleColumnHeaderCollection columns;
        private TreeListNodeCollection nodes;
        private SelectedTreeListNodeCollection selectedNodes = new SelectedTreeListNodeCollection();
        private ArrayList rows = new ArrayList();          // widoczne wiersze (TreeListNode)
        private ArrayList hosted = new ArrayList();        // kontrolki umieszczone w komórkach
        private VScrollBar vScroll = new VScrollBar();
        private int iUpdate = 0;
        private int itemHeight = 18;
        private ToggleColumnHeader resizedColumn = null;
        private int resizeStartX, resizeStartWidth;

        public ImageList SmallImageList;
        public ImageList StateImageList;
        public Color ColumnSortColor;
        public Color ColumnTrackColor;
        public Color GridLineColor;
        public Color RowSelectColor = SystemColors.Highlight;
        public Color RowTrackColor;
        public ContextMenu HeaderMenu;
        public ContextMenu ItemMenu;
        public bool HideSelection;
        public bool LabelEdit;
        public bool MouseActivte;
        public bool ShowLines;
        public bool ShowRootLines;

        public event EventHandler SelectedItemChanged;

        public TreeListView()
        {
            columns = new ToggleColumnHeaderCollection(this);
            nodes = new TreeListNodeCollection(null, this);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.StandardClick | ControlStyles.StandardDoubleClick, true);
            BackColor = SystemColors.Window;
            vScroll.Dock = DockStyle.Right;
            vScroll.Visible = false;
            vScroll.ValueChanged += new EventHandler(vScroll_ValueChanged);
            Controls.Add(vScroll);
        }

        public ToggleColumnHeaderCollection Columns
        {
            get { return columns; }
        }

        public TreeListNodeCollection Nodes
        {
            get { return nodes; }
        }

        public SelectedTreeListNodeCollection SelectedNodes
        {
            get { return selectedNodes; }
        }

        public int ItemHeight
        {
            get { return itemHeight; }
            set { itemHeight = value; Changed(); }
        }

        public void BeginUpdate()
        {
            iUpdate++;
        }

        public void EndUpdate()
        {
            if (iUpdate > 0) iUpdate--;
            Changed();
        }

        public void ExpandAll()
        {
            foreach (TreeListNode node in nodes)
                node.ExpandAll();
            Changed();
        }

        internal void Changed()
        {
            if (iUpdate > 0) return;
            LayoutRows();
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutRows();
        }

        private void vScroll_ValueChanged(object sender, EventArgs e)
        {
            LayoutRows();
            Invalidate();
        }

        private void AddRows(TreeListNodeCollection collection)
        {
            foreach (TreeListNode node in collection)
            {
                rows.Add(node);
                if (node.expanded) AddRows(node.Nodes);
            }
        }

        private int Depth(TreeListNode node)
        {
            int depth = 0;
            for (TreeListNode p = node.parent; p != null; p = p.parent) depth++;
            return depth;
        }

        private int FirstRow
        {
            get { return vScroll.Visible ? vScroll.Value : 0; }
        }

        private int VisibleRowCount
        {
            get { return Math.Max(1, (ClientSize.Height - HeaderHeight) / itemHeight); }
        }

        // wiersze, zaznaczenie i kontrolki w komórkach
        private void LayoutRows()
        {
            rows.Clear();
            AddRows(nodes);

            // zaznaczenie węzła, którego już nie ma w drzewie, znika
            if (selectedNodes.Count > 0 && selectedNodes[0].tree != this)
            {
                selectedNodes.list.Clear();
                OnSelectedItemChanged();
            }

            int visible = VisibleRowCount;
            if (rows.Count > visible)
            {
                vScroll.Maximum = rows.Count - 1;
                vScroll.LargeChange = visible;
                if (vScroll.Value > rows.Count - visible) vScroll.Value = rows.Count - visible;
                vScroll.Visible = true;
            }
            else
            {
                vScroll.Value = 0;
                vScroll.Visible = false;
            }

            ArrayList wanted = new ArrayList();
            for (int r = FirstRow; r < rows.Count && r < FirstRow + visible; r++)
            {
                TreeListNode node = (TreeListNode)rows[r];
                int x = 0;
                for (int c = 0; c < columns.Count; c++)
                {
                    if (!columns[c].Visible) continue;
                    if (c > 0 && c - 1 < node.SubItems.Count && node.SubItems[c - 1].ItemControl != null)
                    {
                        Control control = node.SubItems[c - 1].ItemControl;
                        control.Bounds = new Rectangle(x + 2, HeaderHeight + (r - FirstRow) * itemHeight + 1,
                            Math.Max(1, columns[c].Width - 4), itemHeight - 2);
                        control.Tag = node;
                        wanted.Add(control);
                    }
                    x += columns[c].Width;
                }
            }
            foreach (Control control in (ArrayList)hosted.Clone())
            {
                if (!wanted.Contains(control))
                {
                    Controls.Remove(control);
                    hosted.Remove(control);
                }
            }
            foreach (Control control in wanted)
            {
                if (!hosted.Contains(control))
                {
                    HookControl(control);
                    Controls.Add(control);
                    hosted.Add(control);
                }
            }
        }

        // kliknięcie w kontrolkę w wierszu zaznacza ten wiersz, zanim kontrolka obsłuży kliknięcie
        private void HookControl(Control control)
        {
            control.MouseDown -= new MouseEventHandler(cell_MouseDown);
            control.MouseDown += new MouseEventHandler(cell_MouseDown);
            control.Enter -= new EventHandler(cell_Enter);
            control.Enter += new EventHandler(cell_Enter);
            foreach (Control child in control.Controls)
                HookControl(child);
        }

        private TreeListNode NodeOfControl(Control control)
        {
            for (Control c = control; c != null && c != this; c = c.Parent)
                if (c.Tag is TreeListNode) return (TreeListNode)c.Tag;
            return null;
        }

        private void cell_MouseDown(object sender, MouseEventArgs e)
        {
            SelectNode(NodeOfControl((Control)sender));
        }

        private void cell_Enter(object sender, EventArgs e)
        {
            SelectNode(NodeOfControl((Control)sender));
        }

        private void SelectNode(TreeListNode node)
        {
            if (node == null) return;
            if (selectedNodes.Count == 1 && selectedNodes[0] == node) return;
            selectedNodes.list.Clear();
            selectedNodes.list.Add(node);
            Invalidate();
            OnSelectedItemChanged();
        }

        protected virtual void OnSelectedItemChanged()
        {
            if (SelectedItemChanged != null) SelectedItemChanged(this, EventArgs.Empty);
        }

        private ToggleColumnHeader ColumnEdgeAt(int x)
        {
            int right = 0;
            for (int c = 0; c < columns.Count; c++)
            {
                if (!columns[c].Visible) continue;
                right += columns[c].Width;
                if (Math.Abs(x - right) <= 3) return columns[c];
            }
            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            if (e.Y < HeaderHeight)
            {
                resizedColumn = ColumnEdgeAt(e.X);
                resizeStartX = e.X;
                if (resizedColumn != null) resizeStartWidth = resizedColumn.Width;
                return;
            }
            int r = FirstRow + (e.Y - HeaderHeight) / itemHeight;
            if (r < 0 || r >= rows.Count) return;
            TreeListNode node = (TreeListNode)rows[r];
            int markX = Depth(node) * Indent;
            if (node.Nodes.Count > 0 && e.X >= markX && e.X < markX + Indent)
            {
                if (node.expanded) node.Collapse(); else node.Expand();
            }
            SelectNode(node);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (resizedColumn != null)
                resizedColumn.Width = Math.Max(8, resizeStartWidth + e.X - resizeStartX);
            else
                Cursor = (e.Y < HeaderHeight && ColumnEdgeAt(e.X) != null) ? Cursors.VSplit : Cursors.Default;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            resizedColumn = null;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!vScroll.Visible) return;
            int value = vScroll.Value - e.Delta / 40;
            vScroll.Value = Math.Max(0, Math.Min(value, vScroll.Maximum - vScroll.LargeChange + 1));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            StringFormat sf = new StringFormat(StringFormatFlags.NoWrap);
            sf.LineAlignment = StringAlignment.Center;
            sf.Trimming = StringTrimming.EllipsisCharacter;

            int x = 0;
            for (int c = 0; c < columns.Count; c++)
            {
                if (!columns[c].Visible) continue;
                Rectangle rc = new Rectangle(x, 0, columns[c].Width, HeaderHeight);
                ControlPaint.DrawButton(g, rc, ButtonState.Normal);
                sf.Alignment = Alignment(columns[c].TextAlign);
                g.DrawString(columns[c].Text, Font, SystemBrushes.ControlText, Rectangle.Inflate(rc, -3, 0), sf);
                x += columns[c].Width;
            }

            for (int r = FirstRow; r < rows.Count && r < FirstRow + VisibleRowCount; r++)
            {
                TreeListNode node = (TreeListNode)rows[r];
                int y = HeaderHeight + (r - FirstRow) * itemHeight;
                bool selected = selectedNodes.Count > 0 && selectedNodes[0] == node;
                Brush textBrush = selected ? SystemBrushes.HighlightText : new SolidBrush(ForeColor);
                if (selected)
                    using (Brush b = new SolidBrush(RowSelectColor))
                        g.FillRectangle(b, 0, y, x, itemHeight);

                x = 0;
                for (int c = 0; c < columns.Count; c++)
                {
                    if (!columns[c].Visible) continue;
                    Rectangle rc = new Rectangle(x, y, columns[c].Width, itemHeight);
                    sf.Alignment = Alignment(columns[c].TextAlign);
                    if (c == 0)
                    {
                        int left = x + Depth(node) * Indent;
                        if (node.Nodes.Count > 0)
                        {
                            Rectangle box = new Rectangle(left + 3, y + itemHeight / 2 - 4, 8, 8);
                            g.FillRectangle(Brushes.White, box);
                            g.DrawRectangle(Pens.Gray, box);
                            g.DrawLine(Pens.Black, box.Left + 2, box.Top + 4, box.Right - 2, box.Top + 4);
                            if (!node.expanded)
                                g.DrawLine(Pens.Black, box.Left + 4, box.Top + 2, box.Left + 4, box.Bottom - 2);
                        }
                        left += Indent;
                        if (SmallImageList != null && node.ImageIndex >= 0 && node.ImageIndex < SmallImageList.Images.Count)
                        {
                            g.DrawImage(SmallImageList.Images[node.ImageIndex], left, y + (itemHeight - 16) / 2, 16, 16);
                            left += 18;
                        }
                        rc = new Rectangle(left, y, Math.Max(0, x + columns[c].Width - left), itemHeight);
                        g.DrawString(node.Text, Font, textBrush, rc, sf);
                    }
                    else if (c - 1 < node.SubItems.Count && node.SubItems[c - 1].ItemControl == null)
                    {
                        g.DrawString(node.SubItems[c - 1].Text, Font, textBrush, Rectangle.Inflate(rc, -3, 0), sf);
                    }
                    x += columns[c].Width;
                }
            }
            base.OnPaint(e);
        }

        private static StringAlignment Alignment(HorizontalAlignment align)
        {
            if (align == HorizontalAlignment.Right) return StringAlignment.Far;
            if (align == HorizontalAlignment.Center) return StringAlignment.Center;
            return StringAlignment.Near;
        }
    }
}
