// Code generated #CODE GENERATE DATE#c
#nullable enable

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using static VelvoVex.Data.DataClients.MySqlConnector.AutoCache;
using static VelvoVex.Data.DataClients.MySqlConnector.EnumExtension;

namespace VelvoVex.Core.DAO.Objects;

/// <summary>
///     Read-only data about the rk_profile_audit database table. Populated via primary key 'id'.
/// </summary>
[SqlName("rk_profile_audit", false, true, false, false, false)]
public class RkProfileAudit : IDbCrud
{
    /// <summary>
    /// PopRec reads this column order by ordinal, and SelectList_WithJoin repeats the same list, so
    /// all three must change together. Every column is prefixed with the table name, so the text
    /// stays unambiguous when another table is joined.
    /// </summary>
    private const string SelectFieldList = "SELECT " +
                                           "`rk_profile_audit`.`id`, " +
                                           "`rk_profile_audit`.`t`, " +
                                           "`rk_profile_audit`.`dml`, " +
                                           "`rk_profile_audit`.`profile_id`, " +
                                           "`rk_profile_audit`.`comp_code`, " +
                                           "`rk_profile_audit`.`descript`, " +
                                           "`rk_profile_audit`.`t_start`, " +
                                           "`rk_profile_audit`.`max_item_age`, " +
                                           "`rk_profile_audit`.`max_agency_lead_days`, " +
                                           "`rk_profile_audit`.`norm_km`, " +
                                           "`rk_profile_audit`.`norm_shift`, " +
                                           "`rk_profile_audit`.`norm_mins`, " +
                                           "`rk_profile_audit`.`default_normalisation`, " +
                                           "`rk_profile_audit`.`exclude_long_term_absence`, " +
                                           "`rk_profile_audit`.`exclude_office_worker`, " +
                                           "`rk_profile_audit`.`exclude_agency`, " +
                                           "`rk_profile_audit`.`exclude_casual`, " +
                                           "`rk_profile_audit`.`cap_ledger_type_sum_at_100`, " +
                                           "`rk_profile_audit`.`profile_use`, " +
                                           "`rk_profile_audit`.`mysql_user` " +
                                           "FROM `rk_profile_audit`";

    #region Properties

    /// <summary>
    ///     Field: Id
    ///     Type: int (int(11))
    ///     Primary: True; Auto-Inc: True; Identity True;
    ///     Properties: Ro
    ///     Sql:
    ///     CREATE TABLE `rk_profile_audit` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `t` datetime(6) NOT NULL,
    ///     `dml` varchar(7) NOT NULL,
    ///     `profile_id` int(11) NOT NULL,
    ///     `comp_code` varchar(100) NOT NULL,
    ///     `descript` varchar(100) NOT NULL,
    ///     `t_start` datetime NOT NULL,
    ///     `max_item_age` int(11) NOT NULL DEFAULT 91,
    ///     `max_agency_lead_days` int(11) NOT NULL DEFAULT 1,
    ///     `norm_km` float NOT NULL DEFAULT 1,
    ///     `norm_shift` float NOT NULL DEFAULT 1,
    ///     `norm_mins` float NOT NULL DEFAULT 1,
    ///     `default_normalisation` enum(&#39;none&#39;,&#39;km&#39;,&#39;shift&#39;,&#39;mins&#39;) NOT NULL DEFAULT
    ///     &#39;none&#39;,
    ///     `exclude_long_term_absence` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_office_worker` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_agency` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_casual` tinyint(1) NOT NULL DEFAULT 0,
    ///     `cap_ledger_type_sum_at_100` tinyint(1) NOT NULL DEFAULT 0,
    ///     `profile_use` enum(&#39;live&#39;,&#39;testing&#39;,&#39;dead&#39;) NOT NULL DEFAULT &#39;live&#39;,
    ///     `mysql_user` varchar(100) DEFAULT NULL,
    ///     PRIMARY KEY (`id`),
    ///     KEY `comp_code` (`comp_code`)
    ///     )
    /// </summary>
    [SqlName("id", true, true, false, false, true)]
    public int Id { get; private set; }

    /// <summary>
    ///     Field: T
    ///     Type: DateTime (datetime(6))
    ///     Properties:
    ///     Sql:
    ///     CREATE TABLE `rk_profile_audit` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `t` datetime(6) NOT NULL,
    ///     `dml` varchar(7) NOT NULL,
    ///     `profile_id` int(11) NOT NULL,
    ///     `comp_code` varchar(100) NOT NULL,
    ///     `descript` varchar(100) NOT NULL,
    ///     `t_start` datetime NOT NULL,
    ///     `max_item_age` int(11) NOT NULL DEFAULT 91,
    ///     `max_agency_lead_days` int(11) NOT NULL DEFAULT 1,
    ///     `norm_km` float NOT NULL DEFAULT 1,
    ///     `norm_shift` float NOT NULL DEFAULT 1,
    ///     `norm_mins` float NOT NULL DEFAULT 1,
    ///     `default_normalisation` enum(&#39;none&#39;,&#39;km&#39;,&#39;shift&#39;,&#39;mins&#39;) NOT NULL DEFAULT
    ///     &#39;none&#39;,
    ///     `exclude_long_term_absence` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_office_worker` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_agency` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_casual` tinyint(1) NOT NULL DEFAULT 0,
    ///     `cap_ledger_type_sum_at_100` tinyint(1) NOT NULL DEFAULT 0,
    ///     `profile_use` enum(&#39;live&#39;,&#39;testing&#39;,&#39;dead&#39;) NOT NULL DEFAULT &#39;live&#39;,
    ///     `mysql_user` varchar(100) DEFAULT NULL,
    ///     PRIMARY KEY (`id`),
    ///     KEY `comp_code` (`comp_code`)
    ///     )
    /// </summary>
    [SqlName("t", false, true, false, true, false)]
    public DateTime T { get; set; }

    /// <summary>
    ///     Field: Dml
    ///     Type: string (varchar(7))
    ///     Properties: _
    ///     Sql:
    ///     CREATE TABLE `rk_profile_audit` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `t` datetime(6) NOT NULL,
    ///     `dml` varchar(7) NOT NULL,
    ///     `profile_id` int(11) NOT NULL,
    ///     `comp_code` varchar(100) NOT NULL,
    ///     `descript` varchar(100) NOT NULL,
    ///     `t_start` datetime NOT NULL,
    ///     `max_item_age` int(11) NOT NULL DEFAULT 91,
    ///     `max_agency_lead_days` int(11) NOT NULL DEFAULT 1,
    ///     `norm_km` float NOT NULL DEFAULT 1,
    ///     `norm_shift` float NOT NULL DEFAULT 1,
    ///     `norm_mins` float NOT NULL DEFAULT 1,
    ///     `default_normalisation` enum(&#39;none&#39;,&#39;km&#39;,&#39;shift&#39;,&#39;mins&#39;) NOT NULL DEFAULT
    ///     &#39;none&#39;,
    ///     `exclude_long_term_absence` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_office_worker` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_agency` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_casual` tinyint(1) NOT NULL DEFAULT 0,
    ///     `cap_ledger_type_sum_at_100` tinyint(1) NOT NULL DEFAULT 0,
    ///     `profile_use` enum(&#39;live&#39;,&#39;testing&#39;,&#39;dead&#39;) NOT NULL DEFAULT &#39;live&#39;,
    ///     `mysql_user` varchar(100) DEFAULT NULL,
    ///     PRIMARY KEY (`id`),
    ///     KEY `comp_code` (`comp_code`)
    ///     )
    /// </summary>
    [SqlName("dml", false, true, false, false, false)]
    public string _dml
    {
        // The column value round-trips through GetEnumDescription and the Parse extension. The
        // Description texts of EDml are therefore what the dml column must hold, and the two must
        // agree.
        get => Dml.GetEnumDescription();
        set => Dml = (EDml) typeof(EDml).Parse(value);
    }

    /// <summary>
    /// This property carries no SqlName attribute. The column is mapped through _dml above, which
    /// reads and writes this value.
    /// </summary>
    public EDml Dml { get; set; }

    /// <summary>
    ///     Field: ProfileId
    ///     Type: int (int(11))
    ///     Properties:
    ///     Sql:
    ///     CREATE TABLE `rk_profile_audit` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `t` datetime(6) NOT NULL,
    ///     `dml` varchar(7) NOT NULL,
    ///     `profile_id` int(11) NOT NULL,
    ///     `comp_code` varchar(100) NOT NULL,
    ///     `descript` varchar(100) NOT NULL,
    ///     `t_start` datetime NOT NULL,
    ///     `max_item_age` int(11) NOT NULL DEFAULT 91,
    ///     `max_agency_lead_days` int(11) NOT NULL DEFAULT 1,
    ///     `norm_km` float NOT NULL DEFAULT 1,
    ///     `norm_shift` float NOT NULL DEFAULT 1,
    ///     `norm_mins` float NOT NULL DEFAULT 1,
    ///     `default_normalisation` enum(&#39;none&#39;,&#39;km&#39;,&#39;shift&#39;,&#39;mins&#39;) NOT NULL DEFAULT
    ///     &#39;none&#39;,
    ///     `exclude_long_term_absence` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_office_worker` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_agency` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_casual` tinyint(1) NOT NULL DEFAULT 0,
    ///     `cap_ledger_type_sum_at_100` tinyint(1) NOT NULL DEFAULT 0,
    ///     `profile_use` enum(&#39;live&#39;,&#39;testing&#39;,&#39;dead&#39;) NOT NULL DEFAULT &#39;live&#39;,
    ///     `mysql_user` varchar(100) DEFAULT NULL,
    ///     PRIMARY KEY (`id`),
    ///     KEY `comp_code` (`comp_code`)
    ///     )
    /// </summary>
    [SqlName("profile_id", false, true, false, false, false)]
    public int ProfileId { get; set; }

    /// <summary>
    ///     Field: CompCode
    ///     Type: string (varchar(100))
    ///     Properties:
    ///     Sql:
    ///     CREATE TABLE `rk_profile_audit` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `t` datetime(6) NOT NULL,
    ///     `dml` varchar(7) NOT NULL,
    ///     `profile_id` int(11) NOT NULL,
    ///     `comp_code` varchar(100) NOT NULL,
    ///     `descript` varchar(100) NOT NULL,
    ///     `t_start` datetime NOT NULL,
    ///     `max_item_age` int(11) NOT NULL DEFAULT 91,
    ///     `max_agency_lead_days` int(11) NOT NULL DEFAULT 1,
    ///     `norm_km` float NOT NULL DEFAULT 1,
    ///     `norm_shift` float NOT NULL DEFAULT 1,
    ///     `norm_mins` float NOT NULL DEFAULT 1,
    ///     `default_normalisation` enum(&#39;none&#39;,&#39;km&#39;,&#39;shift&#39;,&#39;mins&#39;) NOT NULL DEFAULT
    ///     &#39;none&#39;,
    ///     `exclude_long_term_absence` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_office_worker` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_agency` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_casual` tinyint(1) NOT NULL DEFAULT 0,
    ///     `cap_ledger_type_sum_at_100` tinyint(1) NOT NULL DEFAULT 0,
    ///     `profile_use` enum(&#39;live&#39;,&#39;testing&#39;,&#39;dead&#39;) NOT NULL DEFAULT &#39;live&#39;,
    ///     `mysql_user` varchar(100) DEFAULT NULL,
    ///     PRIMARY KEY (`id`),
    ///     KEY `comp_code` (`comp_code`)
    ///     )
    /// </summary>
    [SqlName("comp_code", false, true, false, false, false)]
    public string CompCode { get; set; }

    /// <summary>
    ///     Field: Descript
    ///     Type: string (varchar(100))
    ///     Properties:
    ///     Sql:
    ///     CREATE TABLE `rk_profile_audit` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `t` datetime(6) NOT NULL,
    ///     `dml` varchar(7) NOT NULL,
    ///     `profile_id` int(11) NOT NULL,
    ///     `comp_code` varchar(100) NOT NULL,
    ///     `descript` varchar(100) NOT NULL,
    ///     `t_start` datetime NOT NULL,
    ///     `max_item_age` int(11) NOT NULL DEFAULT 91,
    ///     `max_agency_lead_days` int(11) NOT NULL DEFAULT 1,
    ///     `norm_km` float NOT NULL DEFAULT 1,
    ///     `norm_shift` float NOT NULL DEFAULT 1,
    ///     `norm_mins` float NOT NULL DEFAULT 1,
    ///     `default_normalisation` enum(&#39;none&#39;,&#39;km&#39;,&#39;shift&#39;,&#39;mins&#39;) NOT NULL DEFAULT
    ///     &#39;none&#39;,
    ///     `exclude_long_term_absence` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_office_worker` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_agency` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_casual` tinyint(1) NOT NULL DEFAULT 0,
    ///     `cap_ledger_type_sum_at_100` tinyint(1) NOT NULL DEFAULT 0,
    ///     `profile_use` enum(&#39;live&#39;,&#39;testing&#39;,&#39;dead&#39;) NOT NULL DEFAULT &#39;live&#39;,
    ///     `mysql_user` varchar(100) DEFAULT NULL,
    ///     PRIMARY KEY (`id`),
    ///     KEY `comp_code` (`comp_code`)
    ///     )
    /// </summary>
    [SqlName("descript", false, true, false, false, false)]
    public string Descript { get; set; }

    /// <summary>
    ///     Field: TStart
    ///     Type: DateTime (datetime)
    ///     Properties:
    ///     Sql:
    ///     CREATE TABLE `rk_profile_audit` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `t` datetime(6) NOT NULL,
    ///     `dml` varchar(7) NOT NULL,
    ///     `profile_id` int(11) NOT NULL,
    ///     `comp_code` varchar(100) NOT NULL,
    ///     `descript` varchar(100) NOT NULL,
    ///     `t_start` datetime NOT NULL,
    ///     `max_item_age` int(11) NOT NULL DEFAULT 91,
    ///     `max_agency_lead_days` int(11) NOT NULL DEFAULT 1,
    ///     `norm_km` float NOT NULL DEFAULT 1,
    ///     `norm_shift` float NOT NULL DEFAULT 1,
    ///     `norm_mins` float NOT NULL DEFAULT 1,
    ///     `default_normalisation` enum(&#39;none&#39;,&#39;km&#39;,&#39;shift&#39;,&#39;mins&#39;) NOT NULL DEFAULT
    ///     &#39;none&#39;,
    ///     `exclude_long_term_absence` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_office_worker` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_agency` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_casual` tinyint(1) NOT NULL DEFAULT 0,
    ///     `cap_ledger_type_sum_at_100` tinyint(1) NOT NULL DEFAULT 0,
    ///     `profile_use` enum(&#39;live&#39;,&#39;testing&#39;,&#39;dead&#39;) NOT NULL DEFAULT &#39;live&#39;,
    ///     `mysql_user` varchar(100) DEFAULT NULL,
    ///     PRIMARY KEY (`id`),
    ///     KEY `comp_code` (`comp_code`)
    ///     )
    /// </summary>
    [SqlName("t_start", false, true, false, false, false)]
    public DateTime TStart { get; set; }

    /// <summary>
    ///     Field: MaxItemAge
    ///     Type: int (int(11))
    ///     Properties:
    ///     Sql:
    ///     CREATE TABLE `rk_profile_audit` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `t` datetime(6) NOT NULL,
    ///     `dml` varchar(7) NOT NULL,
    ///     `profile_id` int(11) NOT NULL,
    ///     `comp_code` varchar(100) NOT NULL,
    ///     `descript` varchar(100) NOT NULL,
    ///     `t_start` datetime NOT NULL,
    ///     `max_item_age` int(11) NOT NULL DEFAULT 91,
    ///     `max_agency_lead_days` int(11) NOT NULL DEFAULT 1,
    ///     `norm_km` float NOT NULL DEFAULT 1,
    ///     `norm_shift` float NOT NULL DEFAULT 1,
    ///     `norm_mins` float NOT NULL DEFAULT 1,
    ///     `default_normalisation` enum(&#39;none&#39;,&#39;km&#39;,&#39;shift&#39;,&#39;mins&#39;) NOT NULL DEFAULT
    ///     &#39;none&#39;,
    ///     `exclude_long_term_absence` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_office_worker` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_agency` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_casual` tinyint(1) NOT NULL DEFAULT 0,
    ///     `cap_ledger_type_sum_at_100` tinyint(1) NOT NULL DEFAULT 0,
    ///     `profile_use` enum(&#39;live&#39;,&#39;testing&#39;,&#39;dead&#39;) NOT NULL DEFAULT &#39;live&#39;,
    ///     `mysql_user` varchar(100) DEFAULT NULL,
    ///     PRIMARY KEY (`id`),
    ///     KEY `comp_code` (`comp_code`)
    ///     )
    ///     Sql default value: 91
    /// </summary>
    [SqlName("max_item_age", false, true, false, false, false)]
    public int MaxItemAge { get; set; }

    /// <summary>
    ///     Field: MaxAgencyLeadDays
    ///     Type: int (int(11))
    ///     Properties:
    ///     Sql:
    ///     CREATE TABLE `rk_profile_audit` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `t` datetime(6) NOT NULL,
    ///     `dml` varchar(7) NOT NULL,
    ///     `profile_id` int(11) NOT NULL,
    ///     `comp_code` varchar(100) NOT NULL,
    ///     `descript` varchar(100) NOT NULL,
    ///     `t_start` datetime NOT NULL,
    ///     `max_item_age` int(11) NOT NULL DEFAULT 91,
    ///     `max_agency_lead_days` int(11) NOT NULL DEFAULT 1,
    ///     `norm_km` float NOT NULL DEFAULT 1,
    ///     `norm_shift` float NOT NULL DEFAULT 1,
    ///     `norm_mins` float NOT NULL DEFAULT 1,
    ///     `default_normalisation` enum(&#39;none&#39;,&#39;km&#39;,&#39;shift&#39;,&#39;mins&#39;) NOT NULL DEFAULT
    ///     &#39;none&#39;,
    ///     `exclude_long_term_absence` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_office_worker` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_agency` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_casual` tinyint(1) NOT NULL DEFAULT 0,
    ///     `cap_ledger_type_sum_at_100` tinyint(1) NOT NULL DEFAULT 0,
    ///     `profile_use` enum(&#39;live&#39;,&#39;testing&#39;,&#39;dead&#39;) NOT NULL DEFAULT &#39;live&#39;,
    ///     `mysql_user` varchar(100) DEFAULT NULL,
    ///     PRIMARY KEY (`id`),
    ///     KEY `comp_code` (`comp_code`)
    ///     )
    ///     Sql default value: 1
    /// </summary>
    [SqlName("max_agency_lead_days", false, true, false, false, false)]
    public int MaxAgencyLeadDays { get; set; }

    /// <summary>
    ///     Field: NormKm
    ///     Type: double (float)
    ///     Properties:
    ///     Sql:
    ///     CREATE TABLE `rk_profile_audit` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `t` datetime(6) NOT NULL,
    ///     `dml` varchar(7) NOT NULL,
    ///     `profile_id` int(11) NOT NULL,
    ///     `comp_code` varchar(100) NOT NULL,
    ///     `descript` varchar(100) NOT NULL,
    ///     `t_start` datetime NOT NULL,
    ///     `max_item_age` int(11) NOT NULL DEFAULT 91,
    ///     `max_agency_lead_days` int(11) NOT NULL DEFAULT 1,
    ///     `norm_km` float NOT NULL DEFAULT 1,
    ///     `norm_shift` float NOT NULL DEFAULT 1,
    ///     `norm_mins` float NOT NULL DEFAULT 1,
    ///     `default_normalisation` enum(&#39;none&#39;,&#39;km&#39;,&#39;shift&#39;,&#39;mins&#39;) NOT NULL DEFAULT
    ///     &#39;none&#39;,
    ///     `exclude_long_term_absence` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_office_worker` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_agency` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_casual` tinyint(1) NOT NULL DEFAULT 0,
    ///     `cap_ledger_type_sum_at_100` tinyint(1) NOT NULL DEFAULT 0,
    ///     `profile_use` enum(&#39;live&#39;,&#39;testing&#39;,&#39;dead&#39;) NOT NULL DEFAULT &#39;live&#39;,
    ///     `mysql_user` varchar(100) DEFAULT NULL,
    ///     PRIMARY KEY (`id`),
    ///     KEY `comp_code` (`comp_code`)
    ///     )
    ///     Sql default value: 1
    /// </summary>
    [SqlName("norm_km", false, true, false, false, false)]
    public double NormKm { get; set; }

    /// <summary>
    ///     Field: NormShift
    ///     Type: double (float)
    ///     Properties:
    ///     Sql:
    ///     CREATE TABLE `rk_profile_audit` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `t` datetime(6) NOT NULL,
    ///     `dml` varchar(7) NOT NULL,
    ///     `profile_id` int(11) NOT NULL,
    ///     `comp_code` varchar(100) NOT NULL,
    ///     `descript` varchar(100) NOT NULL,
    ///     `t_start` datetime NOT NULL,
    ///     `max_item_age` int(11) NOT NULL DEFAULT 91,
    ///     `max_agency_lead_days` int(11) NOT NULL DEFAULT 1,
    ///     `norm_km` float NOT NULL DEFAULT 1,
    ///     `norm_shift` float NOT NULL DEFAULT 1,
    ///     `norm_mins` float NOT NULL DEFAULT 1,
    ///     `default_normalisation` enum(&#39;none&#39;,&#39;km&#39;,&#39;shift&#39;,&#39;mins&#39;) NOT NULL DEFAULT
    ///     &#39;none&#39;,
    ///     `exclude_long_term_absence` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_office_worker` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_agency` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_casual` tinyint(1) NOT NULL DEFAULT 0,
    ///     `cap_ledger_type_sum_at_100` tinyint(1) NOT NULL DEFAULT 0,
    ///     `profile_use` enum(&#39;live&#39;,&#39;testing&#39;,&#39;dead&#39;) NOT NULL DEFAULT &#39;live&#39;,
    ///     `mysql_user` varchar(100) DEFAULT NULL,
    ///     PRIMARY KEY (`id`),
    ///     KEY `comp_code` (`comp_code`)
    ///     )
    ///     Sql default value: 1
    /// </summary>
    [SqlName("norm_shift", false, true, false, false, false)]
    public double NormShift { get; set; }

    /// <summary>
    ///     Field: NormMins
    ///     Type: double (float)
    ///     Properties:
    ///     Sql:
    ///     CREATE TABLE `rk_profile_audit` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `t` datetime(6) NOT NULL,
    ///     `dml` varchar(7) NOT NULL,
    ///     `profile_id` int(11) NOT NULL,
    ///     `comp_code` varchar(100) NOT NULL,
    ///     `descript` varchar(100) NOT NULL,
    ///     `t_start` datetime NOT NULL,
    ///     `max_item_age` int(11) NOT NULL DEFAULT 91,
    ///     `max_agency_lead_days` int(11) NOT NULL DEFAULT 1,
    ///     `norm_km` float NOT NULL DEFAULT 1,
    ///     `norm_shift` float NOT NULL DEFAULT 1,
    ///     `norm_mins` float NOT NULL DEFAULT 1,
    ///     `default_normalisation` enum(&#39;none&#39;,&#39;km&#39;,&#39;shift&#39;,&#39;mins&#39;) NOT NULL DEFAULT
    ///     &#39;none&#39;,
    ///     `exclude_long_term_absence` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_office_worker` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_agency` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_casual` tinyint(1) NOT NULL DEFAULT 0,
    ///     `cap_ledger_type_sum_at_100` tinyint(1) NOT NULL DEFAULT 0,
    ///     `profile_use` enum(&#39;live&#39;,&#39;testing&#39;,&#39;dead&#39;) NOT NULL DEFAULT &#39;live&#39;,
    ///     `mysql_user` varchar(100) DEFAULT NULL,
    ///     PRIMARY KEY (`id`),
    ///     KEY `comp_code` (`comp_code`)
    ///     )
    ///     Sql default value: 1
    /// </summary>
    [SqlName("norm_mins", false, true, false, false, false)]
    public double NormMins { get; set; }

    /// <summary>
    ///     Field: DefaultNormalisation
    ///     Type: string (enum)
    ///     Properties: _
    ///     Sql:
    ///     CREATE TABLE `rk_profile_audit` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `t` datetime(6) NOT NULL,
    ///     `dml` varchar(7) NOT NULL,
    ///     `profile_id` int(11) NOT NULL,
    ///     `comp_code` varchar(100) NOT NULL,
    ///     `descript` varchar(100) NOT NULL,
    ///     `t_start` datetime NOT NULL,
    ///     `max_item_age` int(11) NOT NULL DEFAULT 91,
    ///     `max_agency_lead_days` int(11) NOT NULL DEFAULT 1,
    ///     `norm_km` float NOT NULL DEFAULT 1,
    ///     `norm_shift` float NOT NULL DEFAULT 1,
    ///     `norm_mins` float NOT NULL DEFAULT 1,
    ///     `default_normalisation` enum(&#39;none&#39;,&#39;km&#39;,&#39;shift&#39;,&#39;mins&#39;) NOT NULL DEFAULT
    ///     &#39;none&#39;,
    ///     `exclude_long_term_absence` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_office_worker` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_agency` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_casual` tinyint(1) NOT NULL DEFAULT 0,
    ///     `cap_ledger_type_sum_at_100` tinyint(1) NOT NULL DEFAULT 0,
    ///     `profile_use` enum(&#39;live&#39;,&#39;testing&#39;,&#39;dead&#39;) NOT NULL DEFAULT &#39;live&#39;,
    ///     `mysql_user` varchar(100) DEFAULT NULL,
    ///     PRIMARY KEY (`id`),
    ///     KEY `comp_code` (`comp_code`)
    ///     )
    ///     Sql default value: &#39;none&#39;
    /// </summary>
    [SqlName("default_normalisation", false, true, false, false, false)]
    public string _defaultNormalisation
    {
        // The Description texts of EDefaultNormalisation repeat the column's enum literals one for
        // one. A literal added to the column needs a matching member there.
        get => DefaultNormalisation.GetEnumDescription();
        set => DefaultNormalisation = (EDefaultNormalisation) typeof(EDefaultNormalisation).Parse(value);
    }

    public EDefaultNormalisation DefaultNormalisation { get; set; }

    /// <summary>
    ///     Field: ExcludeLongTermAbsence
    ///     Type: bool (tinyint)
    ///     Properties:
    ///     Sql:
    ///     CREATE TABLE `rk_profile_audit` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `t` datetime(6) NOT NULL,
    ///     `dml` varchar(7) NOT NULL,
    ///     `profile_id` int(11) NOT NULL,
    ///     `comp_code` varchar(100) NOT NULL,
    ///     `descript` varchar(100) NOT NULL,
    ///     `t_start` datetime NOT NULL,
    ///     `max_item_age` int(11) NOT NULL DEFAULT 91,
    ///     `max_agency_lead_days` int(11) NOT NULL DEFAULT 1,
    ///     `norm_km` float NOT NULL DEFAULT 1,
    ///     `norm_shift` float NOT NULL DEFAULT 1,
    ///     `norm_mins` float NOT NULL DEFAULT 1,
    ///     `default_normalisation` enum(&#39;none&#39;,&#39;km&#39;,&#39;shift&#39;,&#39;mins&#39;) NOT NULL DEFAULT
    ///     &#39;none&#39;,
    ///     `exclude_long_term_absence` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_office_worker` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_agency` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_casual` tinyint(1) NOT NULL DEFAULT 0,
    ///     `cap_ledger_type_sum_at_100` tinyint(1) NOT NULL DEFAULT 0,
    ///     `profile_use` enum(&#39;live&#39;,&#39;testing&#39;,&#39;dead&#39;) NOT NULL DEFAULT &#39;live&#39;,
    ///     `mysql_user` varchar(100) DEFAULT NULL,
    ///     PRIMARY KEY (`id`),
    ///     KEY `comp_code` (`comp_code`)
    ///     )
    /// </summary>
    [SqlName("exclude_long_term_absence", false, true, false, false, false)]
    public bool ExcludeLongTermAbsence { get; set; }

    /// <summary>
    ///     Field: ExcludeOfficeWorker
    ///     Type: bool (tinyint)
    ///     Properties:
    ///     Sql:
    ///     CREATE TABLE `rk_profile_audit` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `t` datetime(6) NOT NULL,
    ///     `dml` varchar(7) NOT NULL,
    ///     `profile_id` int(11) NOT NULL,
    ///     `comp_code` varchar(100) NOT NULL,
    ///     `descript` varchar(100) NOT NULL,
    ///     `t_start` datetime NOT NULL,
    ///     `max_item_age` int(11) NOT NULL DEFAULT 91,
    ///     `max_agency_lead_days` int(11) NOT NULL DEFAULT 1,
    ///     `norm_km` float NOT NULL DEFAULT 1,
    ///     `norm_shift` float NOT NULL DEFAULT 1,
    ///     `norm_mins` float NOT NULL DEFAULT 1,
    ///     `default_normalisation` enum(&#39;none&#39;,&#39;km&#39;,&#39;shift&#39;,&#39;mins&#39;) NOT NULL DEFAULT
    ///     &#39;none&#39;,
    ///     `exclude_long_term_absence` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_office_worker` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_agency` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_casual` tinyint(1) NOT NULL DEFAULT 0,
    ///     `cap_ledger_type_sum_at_100` tinyint(1) NOT NULL DEFAULT 0,
    ///     `profile_use` enum(&#39;live&#39;,&#39;testing&#39;,&#39;dead&#39;) NOT NULL DEFAULT &#39;live&#39;,
    ///     `mysql_user` varchar(100) DEFAULT NULL,
    ///     PRIMARY KEY (`id`),
    ///     KEY `comp_code` (`comp_code`)
    ///     )
    /// </summary>
    [SqlName("exclude_office_worker", false, true, false, false, false)]
    public bool ExcludeOfficeWorker { get; set; }

    /// <summary>
    ///     Field: ExcludeAgency
    ///     Type: bool (tinyint)
    ///     Properties:
    ///     Sql:
    ///     CREATE TABLE `rk_profile_audit` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `t` datetime(6) NOT NULL,
    ///     `dml` varchar(7) NOT NULL,
    ///     `profile_id` int(11) NOT NULL,
    ///     `comp_code` varchar(100) NOT NULL,
    ///     `descript` varchar(100) NOT NULL,
    ///     `t_start` datetime NOT NULL,
    ///     `max_item_age` int(11) NOT NULL DEFAULT 91,
    ///     `max_agency_lead_days` int(11) NOT NULL DEFAULT 1,
    ///     `norm_km` float NOT NULL DEFAULT 1,
    ///     `norm_shift` float NOT NULL DEFAULT 1,
    ///     `norm_mins` float NOT NULL DEFAULT 1,
    ///     `default_normalisation` enum(&#39;none&#39;,&#39;km&#39;,&#39;shift&#39;,&#39;mins&#39;) NOT NULL DEFAULT
    ///     &#39;none&#39;,
    ///     `exclude_long_term_absence` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_office_worker` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_agency` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_casual` tinyint(1) NOT NULL DEFAULT 0,
    ///     `cap_ledger_type_sum_at_100` tinyint(1) NOT NULL DEFAULT 0,
    ///     `profile_use` enum(&#39;live&#39;,&#39;testing&#39;,&#39;dead&#39;) NOT NULL DEFAULT &#39;live&#39;,
    ///     `mysql_user` varchar(100) DEFAULT NULL,
    ///     PRIMARY KEY (`id`),
    ///     KEY `comp_code` (`comp_code`)
    ///     )
    /// </summary>
    [SqlName("exclude_agency", false, true, false, false, false)]
    public bool ExcludeAgency { get; set; }

    /// <summary>
    ///     Field: ExcludeCasual
    ///     Type: bool (tinyint)
    ///     Properties:
    ///     Sql:
    ///     CREATE TABLE `rk_profile_audit` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `t` datetime(6) NOT NULL,
    ///     `dml` varchar(7) NOT NULL,
    ///     `profile_id` int(11) NOT NULL,
    ///     `comp_code` varchar(100) NOT NULL,
    ///     `descript` varchar(100) NOT NULL,
    ///     `t_start` datetime NOT NULL,
    ///     `max_item_age` int(11) NOT NULL DEFAULT 91,
    ///     `max_agency_lead_days` int(11) NOT NULL DEFAULT 1,
    ///     `norm_km` float NOT NULL DEFAULT 1,
    ///     `norm_shift` float NOT NULL DEFAULT 1,
    ///     `norm_mins` float NOT NULL DEFAULT 1,
    ///     `default_normalisation` enum(&#39;none&#39;,&#39;km&#39;,&#39;shift&#39;,&#39;mins&#39;) NOT NULL DEFAULT
    ///     &#39;none&#39;,
    ///     `exclude_long_term_absence` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_office_worker` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_agency` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_casual` tinyint(1) NOT NULL DEFAULT 0,
    ///     `cap_ledger_type_sum_at_100` tinyint(1) NOT NULL DEFAULT 0,
    ///     `profile_use` enum(&#39;live&#39;,&#39;testing&#39;,&#39;dead&#39;) NOT NULL DEFAULT &#39;live&#39;,
    ///     `mysql_user` varchar(100) DEFAULT NULL,
    ///     PRIMARY KEY (`id`),
    ///     KEY `comp_code` (`comp_code`)
    ///     )
    /// </summary>
    [SqlName("exclude_casual", false, true, false, false, false)]
    public bool ExcludeCasual { get; set; }

    /// <summary>
    ///     Field: CapLedgerTypeSumAt100
    ///     Type: bool (tinyint)
    ///     Properties:
    ///     Sql:
    ///     CREATE TABLE `rk_profile_audit` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `t` datetime(6) NOT NULL,
    ///     `dml` varchar(7) NOT NULL,
    ///     `profile_id` int(11) NOT NULL,
    ///     `comp_code` varchar(100) NOT NULL,
    ///     `descript` varchar(100) NOT NULL,
    ///     `t_start` datetime NOT NULL,
    ///     `max_item_age` int(11) NOT NULL DEFAULT 91,
    ///     `max_agency_lead_days` int(11) NOT NULL DEFAULT 1,
    ///     `norm_km` float NOT NULL DEFAULT 1,
    ///     `norm_shift` float NOT NULL DEFAULT 1,
    ///     `norm_mins` float NOT NULL DEFAULT 1,
    ///     `default_normalisation` enum(&#39;none&#39;,&#39;km&#39;,&#39;shift&#39;,&#39;mins&#39;) NOT NULL DEFAULT
    ///     &#39;none&#39;,
    ///     `exclude_long_term_absence` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_office_worker` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_agency` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_casual` tinyint(1) NOT NULL DEFAULT 0,
    ///     `cap_ledger_type_sum_at_100` tinyint(1) NOT NULL DEFAULT 0,
    ///     `profile_use` enum(&#39;live&#39;,&#39;testing&#39;,&#39;dead&#39;) NOT NULL DEFAULT &#39;live&#39;,
    ///     `mysql_user` varchar(100) DEFAULT NULL,
    ///     PRIMARY KEY (`id`),
    ///     KEY `comp_code` (`comp_code`)
    ///     )
    /// </summary>
    [SqlName("cap_ledger_type_sum_at_100", false, true, false, false, false)]
    public bool CapLedgerTypeSumAt100 { get; set; }

    /// <summary>
    ///     Field: ProfileUse
    ///     Type: string (enum)
    ///     Properties: _
    ///     Sql:
    ///     CREATE TABLE `rk_profile_audit` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `t` datetime(6) NOT NULL,
    ///     `dml` varchar(7) NOT NULL,
    ///     `profile_id` int(11) NOT NULL,
    ///     `comp_code` varchar(100) NOT NULL,
    ///     `descript` varchar(100) NOT NULL,
    ///     `t_start` datetime NOT NULL,
    ///     `max_item_age` int(11) NOT NULL DEFAULT 91,
    ///     `max_agency_lead_days` int(11) NOT NULL DEFAULT 1,
    ///     `norm_km` float NOT NULL DEFAULT 1,
    ///     `norm_shift` float NOT NULL DEFAULT 1,
    ///     `norm_mins` float NOT NULL DEFAULT 1,
    ///     `default_normalisation` enum(&#39;none&#39;,&#39;km&#39;,&#39;shift&#39;,&#39;mins&#39;) NOT NULL DEFAULT
    ///     &#39;none&#39;,
    ///     `exclude_long_term_absence` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_office_worker` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_agency` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_casual` tinyint(1) NOT NULL DEFAULT 0,
    ///     `cap_ledger_type_sum_at_100` tinyint(1) NOT NULL DEFAULT 0,
    ///     `profile_use` enum(&#39;live&#39;,&#39;testing&#39;,&#39;dead&#39;) NOT NULL DEFAULT &#39;live&#39;,
    ///     `mysql_user` varchar(100) DEFAULT NULL,
    ///     PRIMARY KEY (`id`),
    ///     KEY `comp_code` (`comp_code`)
    ///     )
    ///     Sql default value: &#39;live&#39;
    /// </summary>
    [SqlName("profile_use", false, true, false, false, false)]
    public string _profileUse
    {
        // The Description texts of EProfileUse repeat the profile_use literals one for one. A
        // literal added to the column needs a matching member there.
        get => ProfileUse.GetEnumDescription();
        set => ProfileUse = (EProfileUse) typeof(EProfileUse).Parse(value);
    }

    public EProfileUse ProfileUse { get; set; }

    /// <summary>
    ///     Field: MysqlUser
    ///     Type: string (varchar(100))
    ///     Properties:
    ///     Sql:
    ///     CREATE TABLE `rk_profile_audit` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `t` datetime(6) NOT NULL,
    ///     `dml` varchar(7) NOT NULL,
    ///     `profile_id` int(11) NOT NULL,
    ///     `comp_code` varchar(100) NOT NULL,
    ///     `descript` varchar(100) NOT NULL,
    ///     `t_start` datetime NOT NULL,
    ///     `max_item_age` int(11) NOT NULL DEFAULT 91,
    ///     `max_agency_lead_days` int(11) NOT NULL DEFAULT 1,
    ///     `norm_km` float NOT NULL DEFAULT 1,
    ///     `norm_shift` float NOT NULL DEFAULT 1,
    ///     `norm_mins` float NOT NULL DEFAULT 1,
    ///     `default_normalisation` enum(&#39;none&#39;,&#39;km&#39;,&#39;shift&#39;,&#39;mins&#39;) NOT NULL DEFAULT
    ///     &#39;none&#39;,
    ///     `exclude_long_term_absence` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_office_worker` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_agency` tinyint(1) NOT NULL DEFAULT 0,
    ///     `exclude_casual` tinyint(1) NOT NULL DEFAULT 0,
    ///     `cap_ledger_type_sum_at_100` tinyint(1) NOT NULL DEFAULT 0,
    ///     `profile_use` enum(&#39;live&#39;,&#39;testing&#39;,&#39;dead&#39;) NOT NULL DEFAULT &#39;live&#39;,
    ///     `mysql_user` varchar(100) DEFAULT NULL,
    ///     PRIMARY KEY (`id`),
    ///     KEY `comp_code` (`comp_code`)
    ///     )
    /// </summary>
    [SqlName("mysql_user", false, true, false, false, false)]
    public string MysqlUser { get; set; }

    #endregion

    /// <summary>
    /// The output for id 7 is "[PK Id='7' ]", with a space before the closing bracket.
    /// </summary>
    [DebuggerStepThrough]
    public string ToString_PrimaryKey()
    {
        return $"[PK Id='{Id}' ]";
    }

    [DebuggerStepThrough]
    public override string ToString()
    {
        return
            $"[RkProfileAudit Id='{Id}' Dml='{Dml}' ProfileId='{ProfileId}' CompCode='{CompCode}' Descript='{Descript}' TStart='{TStart.MyDate()}' MaxItemAge='{MaxItemAge}' MaxAgencyLeadDays='{MaxAgencyLeadDays}' NormKm='{NormKm}' NormShift='{NormShift}' NormMins='{NormMins}' DefaultNormalisation='{DefaultNormalisation}' ExcludeLongTermAbsence='{ExcludeLongTermAbsence}' ExcludeOfficeWorker='{ExcludeOfficeWorker}' ExcludeAgency='{ExcludeAgency}' ExcludeCasual='{ExcludeCasual}' CapLedgerTypeSumAt100='{CapLedgerTypeSumAt100}' ProfileUse='{ProfileUse}' MysqlUser='{MysqlUser}' ]";
    }

    /// <summary>
    /// The constructor is private and PopRec is its only caller, so every instance holds a row read
    /// from the database.
    /// </summary>
    [DebuggerStepThrough]
    private RkProfileAudit( //
        int id, //
        DateTime t, //
        string dml, //
        int profileId, //
        string compCode, //
        string descript, //
        DateTime tStart, //
        int maxItemAge, //
        int maxAgencyLeadDays, //
        double normKm, //
        double normShift, //
        double normMins, //
        string defaultNormalisation, //
        bool excludeLongTermAbsence, //
        bool excludeOfficeWorker, //
        bool excludeAgency, //
        bool excludeCasual, //
        bool capLedgerTypeSumAt100, //
        string profileUse, //
        string mysqlUser //
    )
    {
        Id = id;
        T = t;
        // The value is set through the string wrapper, so the raw column text is parsed into EDml
        // during construction. The same applies to _defaultNormalisation and _profileUse below.
        _dml = dml;
        ProfileId = profileId;
        CompCode = compCode;
        Descript = descript;
        TStart = tStart;
        MaxItemAge = maxItemAge;
        MaxAgencyLeadDays = maxAgencyLeadDays;
        NormKm = normKm;
        NormShift = normShift;
        NormMins = normMins;
        _defaultNormalisation = defaultNormalisation;
        ExcludeLongTermAbsence = excludeLongTermAbsence;
        ExcludeOfficeWorker = excludeOfficeWorker;
        ExcludeAgency = excludeAgency;
        ExcludeCasual = excludeCasual;
        CapLedgerTypeSumAt100 = capLedgerTypeSumAt100;
        _profileUse = profileUse;
        MysqlUser = mysqlUser;
    }

    [DebuggerStepThrough]
    public string Update(ISql sql)
    {
        // This always throws, so rows of this table are never written through this class.
        throw new Exception("Cannot UPDATE, this table is read-only.");
    }

    [DebuggerStepThrough]
    public string Insert(ISql sql)
    {
        // This always throws, just like Update; new rows never come from this class.
        throw new Exception("Cannot INSERT, this table is read-only.");
    }

    #region Static

    /// <summary>
    /// There is one static cache per class, created with the class. Its entries therefore outlive
    /// any ISql connection and are shared by all callers and threads.
    /// </summary>
    private static readonly Cache _cache = new();

    [DebuggerStepThrough]
    public static RkProfileAudit? Select(ISql sql, int id, bool useCache = false)
    {
        // This path goes through the static cache shared by every caller of this class. The record
        // it returns is the same instance other callers receive, so property changes made on it
        // are seen by them until the entry expires or is replaced.
        if (useCache)
        {
            // This key format must match the one SelectList_Int writes, so rows cached by a list
            // query are found here. For example, id 42 gives "PK_42".
            var cacheKey = $"PK_{id}";
            var cacheRec = _cache.Get(cacheKey);

            // A null here covers a missing key, an expired entry and a stored null result alike.
            if (cacheRec != null)
            {
                return cacheRec;
            }

            // No useCache argument is passed, so this call takes the default false and goes to the
            // database. It cannot recurse a second time.
            cacheRec = Select(sql, id);
            // The result is stored even when it is null. Get reports a null Item as a miss, so an
            // id with no row is queried again on every call.
            _cache.Set(cacheKey, cacheRec);

            return cacheRec;
        }

        // Without the cache, the row is read straight from the table by primary key, so at most
        // one row comes back and only the first is read.
        var query = SelectFieldList + " WHERE `rk_profile_audit`.`id` = " + sql.Esc(id);

        using var r = sql.Exec(query);

        // An id with no row gives null rather than an exception.
        if (!r.Read()) return null;
        return PopRec(r);
    }

    [DebuggerStepThrough]
    public static List<RkProfileAudit> SelectList(ISql sql, string? where = null, bool addResultToCache = false)
    {
        var query = SelectFieldList;

        // The where text is appended verbatim after " WHERE ", so it must not contain the keyword
        // itself, and any values in it must already be escaped by the caller. Null or empty
        // returns every row of the table.
        if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;

        return SelectList_Int(sql, query, addResultToCache);
    }

    [DebuggerStepThrough]
    public static List<RkProfileAudit> SelectList_WithJoin(ISql sql, string join, string? where = null, bool addResultToCache = false)
    {
        // These are the same columns in the same order as SelectFieldList, because results go
        // through the same PopRec. The join text is inserted verbatim after JOIN and must carry
        // its own table name and ON clause.
        var query = "SELECT " +
                    "`rk_profile_audit`.`id`, " +
                    "`rk_profile_audit`.`t`, " +
                    "`rk_profile_audit`.`dml`, " +
                    "`rk_profile_audit`.`profile_id`, " +
                    "`rk_profile_audit`.`comp_code`, " +
                    "`rk_profile_audit`.`descript`, " +
                    "`rk_profile_audit`.`t_start`, " +
                    "`rk_profile_audit`.`max_item_age`, " +
                    "`rk_profile_audit`.`max_agency_lead_days`, " +
                    "`rk_profile_audit`.`norm_km`, " +
                    "`rk_profile_audit`.`norm_shift`, " +
                    "`rk_profile_audit`.`norm_mins`, " +
                    "`rk_profile_audit`.`default_normalisation`, " +
                    "`rk_profile_audit`.`exclude_long_term_absence`, " +
                    "`rk_profile_audit`.`exclude_office_worker`, " +
                    "`rk_profile_audit`.`exclude_agency`, " +
                    "`rk_profile_audit`.`exclude_casual`, " +
                    "`rk_profile_audit`.`cap_ledger_type_sum_at_100`, " +
                    "`rk_profile_audit`.`profile_use`, " +
                    "`rk_profile_audit`.`mysql_user` " +
                    $"FROM `rk_profile_audit` JOIN {join}";

        // The where text may refer to columns of the joined table. Columns of this table are best
        // written through SqlFieldNames so they stay unambiguous.
        if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;

        return SelectList_Int(sql, query, addResultToCache);
    }

    /// <summary>
    /// This is shared by both list methods. Caching starts only after every row has been read into
    /// the list.
    /// </summary>
    private static List<RkProfileAudit> SelectList_Int(ISql sql, string query, bool addResultToCache)
    {
        var output = new List<RkProfileAudit>();

        using var r = sql.Exec(query);

        while (r.Read()) output.Add(PopRec(r));

        // Each row replaces any cached entry with the same id and restarts its age, so a list
        // query also refreshes entries that Select would otherwise treat as expired.
        if (addResultToCache)
        {
            foreach (var rec in output)
            {
                // This uses the same "PK_{id}" format as Select, which is what lets Select with
                // useCache find these rows.
                var key = $"PK_{rec.Id}";
                _cache.Set(key, rec);
            }
        }

        return output;
    }

    private static RkProfileAudit PopRec(IRtMySqlDataReader r)
    {
        // Ordinals 0 to 19 follow the column order of SelectFieldList and of the list in
        // SelectList_WithJoin. A column added, dropped or moved in either list must be moved here
        // too, or values land in the wrong constructor argument. Only ordinal 19, mysql_user, is
        // read with GetStringN, because it is the only column the table allows to be NULL.
        return new RkProfileAudit(r.GetInt32(0), r.GetDateTime(1), r.GetString(2), r.GetInt32(3), r.GetString(4), r.GetString(5), r.GetDateTime(6), r.GetInt32(7), r.GetInt32(8), r.GetDouble(9), r.GetDouble(10), r.GetDouble(11), r.GetString(12), r.GetBoolean(13), r.GetBoolean(14), r.GetBoolean(15), r.GetBoolean(16), r.GetBoolean(17), r.GetString(18), r.GetStringN(19));
    }

    /// <summary>
    ///     The table can be specified within SQL queries like: "SELECT * FROM" + RkProfileAudit.SqlTableName + ";"
    /// </summary>
    public static string SqlTableName => "`rk_profile_audit`";

    #endregion

    #region Cache

    /// <summary>
    /// This holds records of this table by key. MaxCacheAge comes from RegisterCache in the
    /// constructor and can be changed later through its setter. Age is checked at read time, so a
    /// change also applies to entries already stored.
    /// </summary>
    private class Cache : IAutoCache
    {
        private readonly Dictionary<string, CacheRec?> _items = new();

        public Cache()
        {
            MaxCacheAge = RegisterCache(this);
        }

        public IEnumerable<ICacheRec> Items
        {
            get
            {
                // The values are copied under the lock, so callers can enumerate the snapshot
                // while other threads add entries or flush.
                lock (_items)
                {
                    var output = new List<ICacheRec>(_items.Count);
                    foreach (var i in _items.Values) output.Add(i!);
                    return output;
                }
            }
        }

        public TimeSpan MaxCacheAge { get; set; }

        public string CacheTableName => "rk_profile_audit";

        public void Flush()
        {
            lock (_items)
            {
                // Clear removes keys as well as values. This is the only place the dictionary
                // shrinks.
                _items.Clear();
            }
        }

        public int Count()
        {
            return _items.Count();
        }

        public RkProfileAudit? Get(string? cacheKey)
        {
            lock (_items)
            {
                // A missing key is a miss. Callers in this class always pass "PK_{id}", never
                // null.
                if (!_items.ContainsKey(cacheKey!)) return null;

                var x = _items[cacheKey!];

                if (x == null) return null;

                // The comparison is strict. With a MaxCacheAge of 5 minutes, an entry aged 4 min
                // 59 s is returned, and one aged exactly 5 minutes is not.
                if (x.Age < MaxCacheAge) return x.Item;

                // The expired entry is replaced by null so the record can be collected, but the
                // key itself stays until Flush. A later Set for the same key overwrites the null.
                _items[cacheKey!] = null; // Mark stale item for garbage collection.
                return null;
            }
        }

        public void Set(string? cacheKey, RkProfileAudit? rec)
        {
            // Created is stamped here, before the lock is taken, so an entry's age includes any
            // time spent waiting for the lock.
            var x = new CacheRec(cacheKey, rec);

            lock (_items)
            {
                // A new key is added. An existing key, including a slot nulled by Get, is
                // overwritten with the fresh entry, and its age restarts at zero.
                if (!_items.ContainsKey(cacheKey!))
                {
                    _items.Add(cacheKey!, x);
                    return;
                }

                _items[cacheKey!] = x;
            }
        }

        public override string ToString()
        {
            return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
        }
    }

    private class CacheRec : ICacheRec
    {
        public CacheRec(string? cacheKey, RkProfileAudit? rec)
        {
            CacheKey = cacheKey;
            Item = rec;
            // UTC is used so that daylight-saving shifts of the local clock do not make entries
            // look older or younger than they are.
            Created = DateTime.UtcNow;
        }

        public string? CacheKey { get; }
        public RkProfileAudit? Item { get; }

        public object? ItemAsObject => Item;
        public DateTime Created { get; }

        /// <summary>
        /// Age is computed on each read, so expiry needs no timer. Nothing removes an expired entry
        /// until Get touches it or Flush runs.
        /// </summary>
        public TimeSpan Age => DateTime.UtcNow - Created;

        public override string ToString()
        {
            return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
        }
    }

    #endregion

    /// <summary>
    /// These are table-qualified names for building where and join text, and they match the
    /// qualified names in the select lists.
    /// </summary>
    public static class SqlFieldNames
    {
        public static string Id => "`rk_profile_audit`.`id`";

        public static string T => "`rk_profile_audit`.`t`";

        public static string Dml => "`rk_profile_audit`.`dml`";

        public static string ProfileId => "`rk_profile_audit`.`profile_id`";

        public static string CompCode => "`rk_profile_audit`.`comp_code`";

        public static string Descript => "`rk_profile_audit`.`descript`";

        public static string TStart => "`rk_profile_audit`.`t_start`";

        public static string MaxItemAge => "`rk_profile_audit`.`max_item_age`";

        public static string MaxAgencyLeadDays => "`rk_profile_audit`.`max_agency_lead_days`";

        public static string NormKm => "`rk_profile_audit`.`norm_km`";

        public static string NormShift => "`rk_profile_audit`.`norm_shift`";

        public static string NormMins => "`rk_profile_audit`.`norm_mins`";

        public static string DefaultNormalisation => "`rk_profile_audit`.`default_normalisation`";

        public static string ExcludeLongTermAbsence => "`rk_profile_audit`.`exclude_long_term_absence`";

        public static string ExcludeOfficeWorker => "`rk_profile_audit`.`exclude_office_worker`";

        public static string ExcludeAgency => "`rk_profile_audit`.`exclude_agency`";

        public static string ExcludeCasual => "`rk_profile_audit`.`exclude_casual`";

        public static string CapLedgerTypeSumAt100 => "`rk_profile_audit`.`cap_ledger_type_sum_at_100`";

        public static string ProfileUse => "`rk_profile_audit`.`profile_use`";

        public static string MysqlUser => "`rk_profile_audit`.`mysql_user`";
    }

    #region Enums

    /// <summary>
    /// Member names and Description texts equal the default_normalisation literals. The column
    /// default is 'none'.
    /// </summary>
    public enum EDefaultNormalisation
    {
        [Description("none")] none,
        [Description("km")] km,
        [Description("shift")] shift,
        [Description("mins")] mins
    }

    /// <summary>
    /// The dml column is varchar(7), not a database enum, so these three members are the only list
    /// of expected values. Each text is 6 characters, inside the 7-character limit.
    /// </summary>
    public enum EDml
    {
        [Description("insert")] insert,
        [Description("update")] update,
        [Description("delete")] delete
    }

    /// <summary>
    /// The texts equal the profile_use literals of the column. The column default is 'live'.
    /// </summary>
    public enum EProfileUse
    {
        [Description("live")] live,
        [Description("testing")] testing,
        [Description("dead")] dead
    }

    #endregion
}
