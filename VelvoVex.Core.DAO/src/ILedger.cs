/*
 * Declares contracts for ledger rows, risk-score summaries and tachograph details. ILedgerByType
 * gathers a list of ILedgerByItem entries under one MetricTypeId and time T. Each item exposes
 * Insert and Update, which take an ISql and return a string. IRkLedgerSummary carries settable
 * risk-score statistics for a ProfileId, MemCode, Period and T, plus optional normalisations.
 * IRkMember and ISummaryStats expose the same statistic names read-only, and in IRkMember they are
 * all nullable.
 */
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO;

public interface ILedgerByItem
{
    string Insert(ISql sql);
    string Update(ISql sql);
    EFlagNotUsed NotUsed { get; set; }
    DateTime Created { get; set; }
    DateTime Updated { get; set; }
    DateTime? ItemCreated { get; set; }
    decimal ItemValue { get; set; }
    long LedgerTypeId { get; set; }
    DateTime? TStart { get; set; }
    bool Illegal { get; set; }
    EProvenance Provenance { get; set; }
    EMetricSource IllegalSource { get; set; }
    string Notes { get; set; }
    long? OrigId { get; set; }
    bool DoNotUse { get; }
    string LifeTime { get; set; }
    DateTime? TMitigation { get; set; }
    List<int> ExternalErrorIds { get; set; }
    DateTime? TEnd { get; set; }
    int ItemCount { get; set; }
    EMetricSource PointsSource { get; set; }
    decimal ItemPoints { get; set; }
    int MetricItemId { get; set; }
    /// <summary>
    /// Id and DoNotUse have no setter here, so code that holds only this interface cannot assign
    /// them.
    /// </summary>
    long Id { get; }
    List<int> RkItemMitigation_Ids { get; set; }
}

public interface ILedgerByType
{
    int MetricTypeId { get; }
    DateTime T { get; }
    DateTime TWrite { get; }
    bool DoNotUse { get; }
    /// <summary>
    /// Only a getter is declared, so callers cannot swap the list itself through this interface,
    /// though List&lt;T&gt; still lets them add or remove entries.
    /// </summary>
    List<ILedgerByItem> LedgerItems { get; }
}

public interface IRkLedgerSummary
{
    int ProfileId { get; }
    EPeriod Period { get; }
    int MemCode { get; }
    DateTime T { get; }
    int RiskCount { get; set; }
    decimal RiskScoreMax { get; set; }
    decimal RiskScoreMin { get; set; }
    decimal RiskScoreMean { get; set; }
    decimal RiskScoreSum { get; set; }
    decimal RiskScoreStddev { get; set; }
    decimal RiskScoreDiff { get; set; }
    decimal RiskScoreInt { get; set; }
    bool Illegal { get; set; }
    DateTime? TNormRecord { get; set; }
    ENormNull NormNull { get; set; }
    int? KmDriven { get; set; }
    /// <summary>
    /// Each normalisation (km, shift, minutes) pairs a raw measure, a double constant, and decimal
    /// RsNorm, Diff and Int values, all nullable so any group can be left unset.
    /// </summary>
    double? KmConst { get; set; }
    decimal? RsNormKm { get; set; }
    decimal? RsNormKmDiff { get; set; }
    decimal? RsNormKmInt { get; set; }
    decimal? ShiftCount { get; set; }
    double? ShiftConst { get; set; }
    decimal? RsNormShift { get; set; }
    decimal? RsNormShiftDiff { get; set; }
    decimal? RsNormShiftInt { get; set; }
    int? MinsShift { get; set; }
    double? MinsConst { get; set; }
    decimal? RsNormMins { get; set; }
    decimal? RsNormMinsDiff { get; set; }
    decimal? RsNormMinsInt { get; set; }
    BI.Objects.RiskScore RSOut { get; }
}

public interface IRkMember
{
    EPeriod Period { get; }
    DateTime? RiskDate { get; }
    decimal? RiskScoreMax { get; }
    decimal? RiskScoreMin { get; }
    decimal? RiskScoreMean { get; }
    decimal? RiskScoreSum { get; }
    decimal? RiskScoreStddev { get; }
    decimal? RiskScoreDiff { get; }
    decimal? RiskScoreInt { get; }
}

public interface ISummaryStats
{
    DateTime T { get; }
    EPeriod Period { get; }
    int RiskCount { get; }
    decimal RiskScoreMax { get; }
    decimal RiskScoreMin { get; }
    decimal RiskScoreMean { get; }
    decimal RiskScoreSum { get; }
    decimal RiskScoreStddev { get; }
    decimal RiskScoreDiff { get; }
    decimal RiskScoreInt { get; }
}

public interface ITachograph
{
    BusinessIntelligence.ModeAlgorithm ModeAlgorithm { get; }
    bool NewInvolke { get; }
    EModeAlgorithm ModeAlgorithmType { get; }
    string TerminalId { get; }
    ETerminalType TerminalType { get; }
}
