/*
 * Serializable record pairing a gate id with its transportation type.
 */
using UnityEngine;
using System;

[Serializable]
public class DCCustomGateData
{
    public GateTransportationType transportationType;
    public int gateId;

    public DCCustomGateData()
    {

    }
}
