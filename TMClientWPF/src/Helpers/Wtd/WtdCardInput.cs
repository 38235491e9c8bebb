using VelvoVex.Tachomaster.WTD;

namespace TMClientWPF.Helpers.Wtd;

/// <summary>The WTD engine's input for one card reading and the first day that holds activity.</summary>
public sealed record WtdCardInput(WtdEvaluationInput Input, DateTime FirstDayUtc);
