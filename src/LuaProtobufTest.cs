/*
 * Runs a Lua protobuf check two seconds after start. It loads message definitions from
 * BY/Message_pb.lua into the shared Lua state, then runs a script that defines encoder and
 * decoder. encoder fills a ThreeWayLoginWithDeviceResponse, serializes it and stores the bytes in
 * BuYuLuaProtol.LuaSendData; decoder parses a string of such bytes and prints result,
 * error_message, the money fields and each Score.result entry. The script defines the functions
 * without calling them.
 */
using System.Collections;
using System.Collections.Generic;
using BYProtol;
using LuaInterface;
using UnityEngine;

public class LuaProtobufTest : MonoBehaviour
{
    /// <summary>
    /// Running the script also sets BuYuLuaProtol.LuaGetData to an empty string; encoder's fixed
    /// values, such as result 100 and Score.result entries 1, 2 and 43, are what decoder prints for
    /// its output.
    /// </summary>
    private static string script = @"    
BuYuLuaProtol.LuaGetData=''  
               function decoder(str)  
                    local msg = Message_pb.ThreeWayLoginWithDeviceResponse()
                    msg:ParseFromString(str)
                    print('result:'..msg.result..' error_message:'..msg.error_message)
                    print('info.money=============',msg.info.money)
                    print('score.money=============',msg.info.Score.money)
                    for k,v in pairs(msg.info.Score.result) do
                    print(k,v)
                    end
        end

        function encoder()  
print('333333333333')
                         
            local msg = Message_pb.ThreeWayLoginWithDeviceResponse()
                msg.result = 100
                msg.error_message = 'foo0000000000000'
                msg.info.user_dbid = 10000
                msg.info.money = 10000
                msg.info.certification = 'hhhh'
                msg.info.nickname = 'yyyyy'
                msg.info.Score.score = 1111
                msg.info.Score.money = 2222
                table.insert(msg.info.Score.result,1)
                table.insert(msg.info.Score.result,2)
                table.insert(msg.info.Score.result,43)
                
print('4444444444444')
            local pb_data = msg:SerializeToString()
print('5555555555555')
            BuYuLuaProtol.LuaSendData = pb_data
        end
        ";
    IEnumerator Start()
    {
        
        yield return new WaitForSeconds(2);
        // Message_pb must load before the script, since encoder and decoder build Message_pb
        // types.
        UnityToLua.luaMgr.DoFile("BY/Message_pb.lua");
        UnityToLua.luaMgr.DoString(script, "LuaState.DoString");
    }

    public static void Decoude()
    {

    }
}
