/*
 * Declares IEvent, a settable record of event text, extra detail, time, CompCode, service, style
 * and Url, with Store and Get working against an ISql and SendEventMail taking a body. EService
 * and EStyle list the values its Service and Style can take.
 */
using VelvoVex.Data.DataClients.Interface;
using System;

namespace VelvoVex.Core.DAO.Interface;


public interface IEvent
{
    string ExtraDetail { get; set; }
    string EventText { get; set; }
    DateTime T { get; set; }
    string CompCode { get; set; }
    EService Service { get; set; }
    EStyle Style { get; set; }
    string Url { get; set; }
    void Store(ISql sql);
    IEvent Get(ISql sql, int id);
    void SendEventMail(string body);
}

public enum EService
{
    duty,
    sdi,
    geofence,
    max_wait,
    geofence_action,
    curfew,
    fuel_diff,
    predrive,
    panic,
    rrl_contractor_sys,
    rrl_edi,
    skylark,
    iso_arrive,
    tag,
    TML_TRS,
    dcrs3
}

public enum EStyle
{
    none,
    success,
    warning,
    danger,
}
