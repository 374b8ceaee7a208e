/*
 * Checks the customer, driver and service data classes against a live database: insert, edit and
 * delete round trips, listing services by date range, and a delete that is refused. The helpers
 * read a whole table, filter it with DataTable.Select expressions and find a new row's id by its
 * unique name, so tests can share the database without clashing.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TaxiService.Classes;
using Xunit;

namespace TaxiService.Tests
{
    /// <summary>
    /// The data jobs, run as the program runs them: through SqlClient, the SQL Server stand-in and
    /// MariaDB. Each test makes its own rows, named uniquely.
    /// </summary>
    public class DataJobTests
    {
        static string Unique(string prefix)
        {
            // Ten hex digits of a fresh GUID keep names distinct and free of quotes. This matters
            // because names are pasted into filter expressions.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        static DataRow[] Customers(string filter)
        {
            return new ClsCustomer().Select().Select(filter);
        }

        static DataRow[] Drivers(string filter)
        {
            return new ClsDriver().Select().Select(filter);
        }

        static int NewCustomer(string name)
        {
            Assert.True(new ClsCustomer(name, "Tehran", "0912").Insert());
            // Single fails the test if the name matches no row or more than one. The cast needs
            // the id column to hold a boxed int.
            return (int)Customers("customername='" + name + "'").Single()["customerid"];
        }

        static int NewDriver(string name)
        {
            Assert.True(new ClsDriver(name, "Shiraz", "0935", "Pride", "12B345", "white").Insert());
            return (int)Drivers("drivername='" + name + "'").Single()["driverid"];
        }

        [Fact]
        public void CustomerIsAddedEditedAndDeleted()
        {
            // The row is inserted under one unique name and then renamed to another, so the check
            // shows that the edit took effect.
            int id = NewCustomer(Unique("مسافر "));
            string name = Unique("مسافر ");
            Assert.True(new ClsCustomer(id, name, "Isfahan", "0901").Edit());
            DataRow row = Customers("customerid=" + id).Single();
            // ItemArray compares the whole row in column order: id, name, address, phone.
            Assert.Equal(new object[] { id, name, "Isfahan", "0901" }, row.ItemArray);

            Assert.True(new ClsCustomer(id).Delete());
            Assert.Empty(Customers("customerid=" + id));
        }

        [Fact]
        public void DriverIsAddedEditedAndDeletedThroughProcedures()
        {
            string name = Unique("راننده ");
            int id = NewDriver(name);
            DataRow row = Drivers("driverid=" + id).Single();
            Assert.Equal(new object[] { id, name, "Shiraz", "0935", "Pride", "12B345", "white" }, row.ItemArray);

            // Every field except the name changes, so a stale column would fail the next
            // comparison.
            Assert.True(new ClsDriver(id, name, "Tabriz", "0936", "Peugeot", "99C111", "red").Edit());
            row = Drivers("driverid=" + id).Single();
            Assert.Equal(new object[] { id, name, "Tabriz", "0936", "Peugeot", "99C111", "red" }, row.ItemArray);

            Assert.True(new ClsDriver(id).Delete());
            Assert.Empty(Drivers("driverid=" + id));
        }

        [Fact]
        public void ServiceIsListedOnItsDayOnly()
        {
            string driver = Unique("D"), customer = Unique("C");
            Assert.True(new ClsService(NewDriver(driver), NewCustomer(customer)).Insert());
            string filter = "drivername='" + driver + "' and customername='" + customer + "'";
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            int lastYear = DateTime.Today.Year - 1;

            // The Date column holds today's date with no time part, so it equals DateTime.Today.
            Assert.Equal(DateTime.Today, new ClsService().select().Select(filter).Single()["Date"]);
            // Finding the row with a range from today to today shows that the range includes its
            // end days.
            Assert.Single(new ClsService(today, today).selectlimit().Select(filter));
            Assert.Empty(new ClsService(lastYear + "-01-01", lastYear + "-12-31").selectlimit().Select(filter));
        }

        [Fact]
        public void RefusedDeleteReturnsFalseKeepsTheRowAndShowsWhy()
        {
            int id = NewCustomer(Unique("C"));
            Assert.True(new ClsService(NewDriver(Unique("D")), id).Insert());
            int shown = 0;
            // A Windows Forms timer ticks through the message loop that the modal message box runs
            // while Delete waits on it. Each tick closes every open form and counts it.
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // ToArray takes a copy, so closing forms does not change the collection while it
                // is being walked.
                foreach (Form box in Application.OpenForms.Cast<Form>().ToArray())
                {
                    shown++;
                    box.Close();
                }
            };
            timer.Start();
            bool deleted = new ClsCustomer(id).Delete();
            timer.Stop();

            Assert.False(deleted);
            // Exactly one box must have been shown to explain the refusal.
            Assert.Equal(1, shown);
            Assert.Single(Customers("customerid=" + id));
        }
    }
}
