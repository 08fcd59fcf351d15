#!/bin/sh
# Stand-in for the MySQL server on Windows: starts Debian's MariaDB on port 1302 with the account db_user.
mysqladmin ping >/dev/null 2>&1 || (mysqld_safe --port=1302 >/dev/null 2>&1 &)
until mysqladmin ping >/dev/null 2>&1; do sleep 1; done
mysql -e "CREATE USER IF NOT EXISTS db_user IDENTIFIED BY '<password>'; GRANT ALL ON *.* TO db_user"
