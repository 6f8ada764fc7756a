/*
 * Pairs a file address with an unsigned version number for a dynamic room.
 */
using System;
using UnityEngine;

public class DynamicRoomDataModel {
    public string FileAddress;
    public uint Version;
    public DynamicRoomDataModel(string fileAddress,uint version)
    {
        FileAddress = fileAddress;
        Version = version;
    }

}
