using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PureComponents.EntrySet.Lists;
using Xunit;

// Not "...Tests.PureComponents": a namespace of that name would capture the qualified PureComponents.* names.
namespace UltraTorrent.Tests.EntrySet
{
    /// <summary>The LightGrid stand-in as the download grid uses it: binding, the State filter, selection, threads.</summary>
    public class LightGridTests
    {
        public class Item
        {
            public string Description { get; set; }
            public string State { get; set; }
            public double Progress { get; set; }
        }

        /// <summary>A grid with the first five columns of lgDownloads (State at index 4), and a user's click.</summary>
        private class Grid : LightGrid
        {
            public Grid()
            {
                Size = new System.Drawing.Size(400, 200);
                string[] members = { "Description", "NoSuchProperty", null, null, "State" };
                LightGridColumn[] columns = members.Select(member => new LightGridColumn { ColumnBinding = new LightGridColumnBinding { DisplayMember = member } }).ToArray();
                columns[3].ColumnBinding.ProgressBarValueMember = "Progress";
                columns[3].ProgressBar = new LightGridProgressBarStyle { Visible = true };
                Columns.AddRange(columns);
            }

            /// <summary>Adds a row the way BindTorrent does: add, set the item, bind.</summary>
            public LightGridRow Add(Item item)
            {
                LightGridRow row = new LightGridRow();
                Rows.Add(row);
                row.DataItem = item;
                row.DataBind();
                return row;
            }

            /// <summary>Clicks the n-th shown row (header and rows are 20 pixels high).</summary>
            public void ClickRow(int n)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 10, 25 + 20 * n, 0));
            }
        }

        /// <summary>The body of DownloadsControl.FilterGrid, run on the given grid.</summary>
        private static void FilterGrid(LightGrid grid, IList<string> filters)
        {
            LightGridColumn columnStatus = grid.Columns[4];
            FieldInfo fieldInfo1 = columnStatus.GetType().GetField("m_CheckedCollection", BindingFlags.Instance | BindingFlags.NonPublic);
            FieldInfo fieldInfo2 = columnStatus.GetType().GetField("m_IsFilterMenuActive", BindingFlags.Instance | BindingFlags.NonPublic);
            PropertyInfo propertyInfo = columnStatus.GetType().GetProperty("IsFilterChanged", BindingFlags.Instance | BindingFlags.NonPublic);
            Hashtable checkStatus = (Hashtable)fieldInfo1.GetValue(columnStatus);
            if (checkStatus != null)
                checkStatus.Clear();
            else
                checkStatus = new Hashtable();
            foreach (string filter in filters)
                checkStatus.Add(filter, false);
            fieldInfo1.SetValue(columnStatus, checkStatus);
            object obj = TypeDescriptor.GetConverter(fieldInfo2.FieldType).ConvertFrom("true");
            fieldInfo2.SetValue(columnStatus, obj);
            propertyInfo.SetValue(columnStatus, obj, null);
            grid.Invalidate(true);
        }

        [Fact]
        public void BoundRowShowsItemValuesAndFollowsRebind()
        {
            Grid grid = new Grid();
            Item item = new Item { Description = "ubuntu.iso", State = "Downloading" };
            LightGridRow row = grid.Add(item);
            Assert.Equal(new[] { "ubuntu.iso", "", "", "", "Downloading" }, row.Cells.Select(cell => cell.Text));

            row.Cells[4].Text = "Pending";
            Assert.Equal("Pending", row.Cells[4].Text);
            item.State = "Seeding";
            row.DataBind();
            Assert.Equal("Seeding", row.Cells[4].Text);

            row.DataItem = null;
            row.DataBind();
            Assert.All(row.Cells, cell => Assert.Equal("", cell.Text));
        }

        [Fact]
        public void StateFilterHidesAndShowsRowsButRowsKeepsAll()
        {
            Grid grid = new Grid();
            Item downloading = new Item { State = "Downloading" };
            LightGridRow first = grid.Add(downloading);
            LightGridRow seeding = grid.Add(new Item { State = "Seeding" });
            LightGridRow stopped = grid.Add(new Item { State = "Stopped" });
            LightGridRow clicked = null;
            grid.RowSelected += (sender, e) => clicked = e.Row;

            FilterGrid(grid, new[] { "Seeding" });
            grid.ClickRow(0);
            Assert.Same(seeding, clicked);

            FilterGrid(grid, new[] { "Downloading", "Stopped" });
            Assert.Empty(grid.SelectedRows);
            grid.ClickRow(1);
            Assert.Same(stopped, clicked);
            Assert.Equal(new[] { first, seeding, stopped }, grid.Rows.Cast<LightGridRow>());

            // A state change shows after the next bind: the first row leaves the filter.
            downloading.State = "Seeding";
            first.DataBind();
            grid.ClickRow(0);
            Assert.Same(stopped, clicked);
        }

        [Fact]
        public void ClickSelectsOneRowAndRaisesRowSelected()
        {
            Grid grid = new Grid();
            LightGridRow first = grid.Add(new Item());
            LightGridRow second = grid.Add(new Item());
            List<LightGridRow> raised = new List<LightGridRow>();
            grid.RowSelected += (sender, e) => raised.Add(e.Row);

            grid.ClickRow(1);
            grid.ClickRow(0);
            Assert.Equal(new[] { second, first }, raised);
            Assert.Equal(new[] { first }, grid.SelectedRows);
            Assert.Same(first, grid.SelectedRow);

            grid.Rows.Remove(first);
            Assert.Empty(grid.SelectedRows);
            Assert.Null(grid.SelectedRow);
        }

        [Fact]
        public void RowsAddedAndBoundOnWorkerThreadShowWhileUiEnumerates()
        {
            using (Form form = new Form())
            {
                Grid grid = new Grid { Dock = DockStyle.Fill };
                form.Controls.Add(grid);
                form.Show();
                int paints = 0;
                grid.Paint += (sender, e) => paints++;
                for (int i = 0; i < 20; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                paints = 0;

                Exception error = null;
                Thread worker = new Thread(() =>
                {
                    try
                    {
                        grid.Rows.Clear();
                        for (int i = 0; i < 100; i++)
                        {
                            grid.Add(new Item { Description = "file " + i, State = "Hashing", Progress = 50 });
                            Thread.Sleep(1);
                        }
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                });
                worker.Start();
                // Meanwhile this thread walks Rows and reads the State cells, as DownloadsControl does.
                while (worker.IsAlive)
                {
                    foreach (LightGridRow row in grid.Rows)
                        Assert.NotNull(row.Cells[4].Text);
                    Application.DoEvents();
                }
                for (int i = 0; i < 100 && paints == 0; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }

                Assert.Null(error);
                Assert.Equal(100, grid.Rows.Cast<LightGridRow>().Count());
                Assert.Equal("file 99", grid.Rows.Cast<LightGridRow>().Last().Cells[0].Text);
                Assert.True(paints > 0);
            }
        }
    }
}
