/*
 * Builds a three-tab window for listing, adding, editing and deleting customers and drivers, and
 * for registering services and searching them by date. The constructor builds each tab through
 * AddTab, AddBoxes and AddButton, and AddTab hands each grid back to its field through its out
 * parameter. Every data button runs its job and then LoadData, which refills all three grids and
 * both lists so the form shows the database as it stands after the change. Choosing a grid row
 * fills that tab's boxes, and Edit or Delete act on that row's id.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using TaxiService.Classes;

namespace TaxiService
{
    /// <summary>
    /// The main window: customers, drivers and services, each on its own tab.
    /// </summary>
    class FrmMain : Form
    {
        TextBox txtName = new TextBox(), txtAddress = new TextBox(), txtPhone = new TextBox();
        TextBox txtDriverName = new TextBox(), txtDriverAddress = new TextBox(), txtDriverPhone = new TextBox();
        TextBox txtCarName = new TextBox(), txtCarId = new TextBox(), txtCarColor = new TextBox();
        ComboBox cmbDriver = new ComboBox(), cmbCustomer = new ComboBox();
        DateTimePicker dtpFrom = new DateTimePicker(), dtpTo = new DateTimePicker();
        /// <summary>
        /// These are not set here. AddTab assigns each through its out parameter, so LoadData can
        /// run only after the constructor has finished.
        /// </summary>
        DataGridView dgvCustomer, dgvDriver, dgvService;
        TabControl tabMain = new TabControl();

        public FrmMain()
        {
            Text = "Taxi Service";
            Width = 900;
            Height = 500;
            tabMain.Dock = DockStyle.Fill;
            Controls.Add(tabMain);

            // AddTab fills these boxes from the grid's columns after the id, in array order, so
            // the order must match the customer columns: name, address, phone.
            TextBox[] customerBoxes = { txtName, txtAddress, txtPhone };
            FlowLayoutPanel pnl = AddTab("Customers", out dgvCustomer, customerBoxes);
            AddBoxes(pnl, new[] { "Name", "Address", "Phone" }, customerBoxes);
            AddButton(pnl, "Add", () => new ClsCustomer(txtName.Text, txtAddress.Text, txtPhone.Text).Insert());
            // When no row is chosen, ChosenId gives 0, so Edit and Delete are sent with id 0.
            AddButton(pnl, "Edit", () => new ClsCustomer(ChosenId(dgvCustomer), txtName.Text, txtAddress.Text, txtPhone.Text).Edit());
            AddButton(pnl, "Delete", () => new ClsCustomer(ChosenId(dgvCustomer)).Delete());

            // The order must follow the driver columns after the id: name, address, phone, car,
            // plate, colour.
            TextBox[] driverBoxes = { txtDriverName, txtDriverAddress, txtDriverPhone, txtCarName, txtCarId, txtCarColor };
            pnl = AddTab("Drivers", out dgvDriver, driverBoxes);
            AddBoxes(pnl, new[] { "Name", "Address", "Phone", "Car", "Plate", "Colour" }, driverBoxes);
            AddButton(pnl, "Add", () => new ClsDriver(txtDriverName.Text, txtDriverAddress.Text, txtDriverPhone.Text,
                txtCarName.Text, txtCarId.Text, txtCarColor.Text).Insert());
            AddButton(pnl, "Edit", () => new ClsDriver(ChosenId(dgvDriver), txtDriverName.Text, txtDriverAddress.Text,
                txtDriverPhone.Text, txtCarName.Text, txtCarId.Text, txtCarColor.Text).Edit());
            AddButton(pnl, "Delete", () => new ClsDriver(ChosenId(dgvDriver)).Delete());

            // The empty box array means that choosing a service row copies nothing.
            pnl = AddTab("Services", out dgvService, new TextBox[0]);
            AddBoxes(pnl, new[] { "Driver", "Customer" }, new Control[] { cmbDriver, cmbCustomer });
            // SelectedValue comes from the ValueMember that LoadData sets. With an empty list it
            // is null, and Convert.ToInt32 turns null into 0.
            AddButton(pnl, "Register", () => new ClsService(Convert.ToInt32(cmbDriver.SelectedValue),
                Convert.ToInt32(cmbCustomer.SelectedValue)).Insert());
            AddBoxes(pnl, new[] { "From", "To" }, new Control[] { dtpFrom, dtpTo });
            Button btnSearch = new Button { Text = "Search" };
            // The invariant culture keeps the text as a four-digit year, month and day, whatever
            // the user's culture. Search sets only the service grid and skips LoadData, so the
            // next data button's reload brings back the full list.
            btnSearch.Click += (s, e) => dgvService.DataSource = new ClsService(dtpFrom.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                dtpTo.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)).selectlimit();
            pnl.Controls.Add(btnSearch);
            cmbDriver.DropDownStyle = cmbCustomer.DropDownStyle = ComboBoxStyle.DropDownList;
            dtpFrom.Format = dtpTo.Format = DateTimePickerFormat.Short;
            dtpFrom.Width = dtpTo.Width = 100;

            // Loading waits for the Load event, when the grids exist and the window is about to
            // show.
            Load += (s, e) => LoadData();
        }

        /// <summary>
        /// Adds a tab with a panel of controls over a read-only grid; choosing a row copies its
        /// columns after the id into boxes, in order.
        /// </summary>
        FlowLayoutPanel AddTab(string title, out DataGridView dgv, TextBox[] boxes)
        {
            TabPage page = new TabPage(title);
            DataGridView grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false };
            // Because of the single, full-row selection, SelectedRows holds at most the one chosen
            // row. The check returns when nothing is chosen, which can happen while the data
            // source is being replaced.
            grid.SelectionChanged += (s, e) =>
            {
                if (grid.SelectedRows.Count == 0) return;
                for (int i = 0; i < boxes.Length; i++)
                    boxes[i].Text = Convert.ToString(grid.SelectedRows[0].Cells[i + 1].Value);
            };
            FlowLayoutPanel pnl = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            // The grid goes in first so that docking gives the top panel its height and the grid
            // fills the rest.
            page.Controls.Add(grid);
            page.Controls.Add(pnl);
            tabMain.TabPages.Add(page);
            dgv = grid;
            return pnl;
        }

        void AddBoxes(FlowLayoutPanel pnl, string[] labels, Control[] controls)
        {
            // Labels and controls pair by index, so controls needs at least as many items as
            // labels. The top margin of 7 lowers each label toward the middle of its box.
            for (int i = 0; i < labels.Length; i++)
            {
                pnl.Controls.Add(new Label { Text = labels[i], AutoSize = true, Margin = new Padding(3, 7, 0, 0) });
                pnl.Controls.Add(controls[i]);
            }
        }

        /// <summary>
        /// A button that runs change and then reads the grids and lists again.
        /// </summary>
        void AddButton(FlowLayoutPanel pnl, string text, Func<bool> change)
        {
            Button btn = new Button { Text = text };
            // The bool that change returns is not read, so the reload runs whether the job
            // succeeded or not.
            btn.Click += (s, e) => { change(); LoadData(); };
            pnl.Controls.Add(btn);
        }

        /// <summary>
        /// The id in the chosen row's first column, or 0 when no row is chosen.
        /// </summary>
        int ChosenId(DataGridView dgv)
        {
            return dgv.SelectedRows.Count == 0 ? 0 : Convert.ToInt32(dgv.SelectedRows[0].Cells[0].Value);
        }

        void LoadData()
        {
            // Each table is read once and shown in both the grid and the list.
            DataTable customers = new ClsCustomer().Select();
            DataTable drivers = new ClsDriver().Select();
            dgvCustomer.DataSource = customers;
            dgvDriver.DataSource = drivers;
            dgvService.DataSource = new ClsService().select();
            // The lists get copies so that each one binds to its own table, and picking a driver
            // or customer does not move a grid's chosen row and overwrite its boxes.
            cmbDriver.DataSource = drivers.Copy();
            cmbDriver.DisplayMember = "drivername";
            cmbDriver.ValueMember = "driverid";
            cmbCustomer.DataSource = customers.Copy();
            cmbCustomer.DisplayMember = "customername";
            cmbCustomer.ValueMember = "customerid";
        }
    }
}
