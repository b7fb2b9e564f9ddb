/*
 * Server-only component; its Update returns on clients and does nothing else.
 */
using UnityEngine;
using UnityEngine.Networking;

 
 public class ZCClipsSpawner : NetworkBehaviour
 {
   
     void Update()
     {
         if (!isServer)
             return;
 
 
    }
 } 
