-- Tables that VelvoVex.Core.DAO's own SQL reads or writes and that no table class describes in
-- a form SqlAtt.GetCreateTableQuery can make (columns the class lacks, column defaults the code
-- relies on, an enum-typed column). The other tables are made from their class, then an
-- ALTER TABLE at the end, where there is one, adds the columns the class lacks.
-- Plainest working form: only the columns the code names.

CREATE TABLE registry (key_name VARCHAR(255) NOT NULL, server_name VARCHAR(64) NOT NULL DEFAULT '', value VARCHAR(255), last_update TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP, PRIMARY KEY (key_name, server_name));

CREATE TABLE member (mem_code INT NOT NULL AUTO_INCREMENT PRIMARY KEY, comp_code VARCHAR(16) NOT NULL, site_no INT NOT NULL DEFAULT 0, c_name VARCHAR(64) NOT NULL DEFAULT '', s_name VARCHAR(64) NOT NULL DEFAULT '', max_driver_data DATETIME NOT NULL DEFAULT '0000-00-00 00:00:00', creation_date DATE NOT NULL DEFAULT '2000-01-01', deleted BOOLEAN NOT NULL DEFAULT FALSE, start_date DATE NULL, finish_date DATE NULL, start_date_presentation DATE NULL, tg_customer_contract INT NULL, dob DATE NULL, tg_last_employ_set_defaults_date DATE NULL, tg_last_employ_data_date DATE NULL, tg_force_all_visible BOOLEAN NOT NULL DEFAULT FALSE);

CREATE TABLE member_type_lnk (mem_code INT NOT NULL, type_code VARCHAR(16) NOT NULL, PRIMARY KEY (mem_code, type_code));

CREATE TABLE company_reg_dict (key_name VARCHAR(128) NOT NULL PRIMARY KEY, default_value VARCHAR(255) NOT NULL);

CREATE TABLE service (service_code VARCHAR(16) NOT NULL, country_code VARCHAR(3) NOT NULL, service_type VARCHAR(16) NOT NULL, PRIMARY KEY (service_code, country_code));

CREATE TABLE daemon_processing (id INT NOT NULL AUTO_INCREMENT PRIMARY KEY, daemon VARCHAR(50) NOT NULL, comp_code VARCHAR(20) NOT NULL, process VARCHAR(50) NOT NULL, t_last DATETIME NULL, stale BOOLEAN NOT NULL DEFAULT FALSE, server_name VARCHAR(64) NULL, server_pid INT NULL, bytes_memory_vir BIGINT NULL, bytes_memory_rss BIGINT NULL, user_name VARCHAR(64) NULL, t_start DATETIME NULL, t_build DATETIME NULL, version VARCHAR(64) NULL, ignore_at_night BOOLEAN NOT NULL DEFAULT FALSE, seconds_to_fail INT NOT NULL DEFAULT 600, is_live BOOLEAN NOT NULL DEFAULT TRUE, UNIQUE KEY (daemon, comp_code, process));

CREATE TABLE daemon_processing_audit (id INT NOT NULL AUTO_INCREMENT PRIMARY KEY, daemon_id INT NOT NULL, stale BOOLEAN NOT NULL, server_name VARCHAR(64) NULL, server_pid INT NULL, t_last DATETIME NULL, bytes_memory_vir BIGINT NULL, bytes_memory_rss BIGINT NULL, ignore_at_night BOOLEAN NOT NULL, seconds_to_fail INT NOT NULL, is_live BOOLEAN NOT NULL, t_start DATETIME NULL);

CREATE TABLE tg_unknown_drivers (card_no_short VARCHAR(16) NOT NULL PRIMARY KEY, c_name VARCHAR(64) NOT NULL, s_name VARCHAR(64) NOT NULL);

CREATE TABLE rt_mail_text (text_id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY, text_content TEXT NOT NULL, token VARCHAR(64) NOT NULL, vars VARCHAR(255) NOT NULL);

CREATE TABLE tg_employ_map_force (mem_code INT NOT NULL, t DATE NOT NULL, PRIMARY KEY (mem_code, t));

CREATE TABLE tg_tacho_plan (mem_code INT NOT NULL, t DATE NOT NULL);

CREATE TABLE rd_state (comp_code VARCHAR(16) NOT NULL, veh_code VARCHAR(16) NOT NULL, mode_switch_algorithm VARCHAR(16) NOT NULL DEFAULT 'unknown', mode_stitch_algorithm_activation_t DATETIME NULL, mode_stitch_algorithm_activation_source VARCHAR(16) NOT NULL DEFAULT 'unknown', PRIMARY KEY (comp_code, veh_code));

CREATE TABLE wtd_worker (mem_code INT NOT NULL PRIMARY KEY, employee_type VARCHAR(16) NOT NULL DEFAULT 'permanent', agency_default INT NULL, member_state INT NULL, furloghed_at_employment_finish BOOLEAN NOT NULL DEFAULT FALSE);

CREATE TABLE tg_payment (o_id BIGINT NOT NULL, week_monday DATE NOT NULL, PRIMARY KEY (o_id, week_monday));

-- Columns that the code's own SQL names beside those of the table class.
ALTER TABLE tg_vehicle ADD hidden BOOLEAN NOT NULL DEFAULT FALSE, ADD deleted BOOLEAN NOT NULL DEFAULT FALSE;
