-- dbtaxiservice in MariaDB's dialect: the tables, view and procedures that TaxiService uses.
create table tbl_customer (
  customerid int auto_increment primary key,
  customername varchar(100),
  customeraddress varchar(200),
  customerphone varchar(50)
);

create table tbl_driver (
  driverid int auto_increment primary key,
  drivername varchar(100),
  driveraddress varchar(200),
  driverphone varchar(50),
  carname varchar(100),
  carid varchar(50),
  carcolor varchar(50)
);

create table tbl_service (
  serviceid int auto_increment primary key,
  did int,
  cid int,
  Date date,
  foreign key (did) references tbl_driver (driverid),
  foreign key (cid) references tbl_customer (customerid)
);

create view view_SelectService as
  select s.serviceid, d.drivername, c.customername, s.Date
  from tbl_service s join tbl_driver d on d.driverid = s.did join tbl_customer c on c.customerid = s.cid;

create procedure SelectDriver() select * from tbl_driver;

create procedure InsertDriver(Dname varchar(100), Dphone varchar(50), Daddress varchar(200),
  carname varchar(100), carid varchar(50), carcolor varchar(50))
  insert into tbl_driver (drivername, driverphone, driveraddress, carname, carid, carcolor)
  values (Dname, Dphone, Daddress, carname, carid, carcolor);

create procedure UpdateDriver(Dname varchar(100), Dphone varchar(50), Daddress varchar(200),
  carname varchar(100), carid varchar(50), carcolor varchar(50), id int)
  update tbl_driver set drivername = Dname, driverphone = Dphone, driveraddress = Daddress,
  carname = carname, carid = carid, carcolor = carcolor where driverid = id;

create procedure DeleteDriver(id int) delete from tbl_driver where driverid = id;
