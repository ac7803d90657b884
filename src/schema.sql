-- The local database, in the column order the managers read by position.
create table commonlanguage (id integer primary key autoincrement, sms text, category_id int, t_id int);
create table contactgroup (id integer primary key autoincrement, groupname text, parent_id int, isLeaf bit, t_id int);
create table contact ([编号] integer primary key autoincrement, [姓名] text, [手机号码] text, [性别] text, [生日] datetime,
  [公司] text, [职位] text, [所属组] int, [备注] text, [所属用户] int, isupload int default 0);
create table loginrecord (id integer primary key autoincrement, username text, [password] text, remember bit, whichserver int);
insert into loginrecord (username, [password], remember, whichserver) values ('', '', 0, 1);
create table mms ([编号] integer primary key autoincrement, [文件名] text, [标题] text, [内容] image, [大小] int, [帧数] int,
  [状态] int, [创建时间] datetime, [发送时间] datetime, [删除时间] datetime, [所属用户] int);
create table mmsrecord (id integer primary key autoincrement, [time] datetime, [count] int, title text, successCount int,
  failCount int, taskId text, companyId int, fileName text);
create table receivedsms (id integer primary key autoincrement, phone text, smsContent text, receivedTime datetime, t_id int);
create table signature (id integer primary key autoincrement, content text, t_id int);
create table smsrecord (id integer primary key autoincrement, [time] datetime, phoneNumCount int, sms text, successCount int,
  failCount int, taskId text, t_id int);
create table blockwords (id integer primary key autoincrement, blockWord text, t_id int);
create table blacklist (id integer primary key autoincrement, phone text, t_id int);
