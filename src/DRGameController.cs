/*
 * Runs a server-side dragon fight in sequence: each dragon in the configured list is spawned and
 * parented under an intro object. When a dragon dies, either the next one is queued after a delay
 * or, for the last entry, the game ends in victory. While a match runs, Update on the server
 * spawns obstacle features on a timer, picked at random among those whose cooldown counter has run
 * out. A moving feature blocks new spawns until XRGameFeature reports it passed. Passed features
 * are destroyed five seconds later, and all tracked features are cleared when a dragon dies or the
 * game ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ROK;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;
using UnityEngine.VR;

public class DRGameController : XRGameController
{
	[SerializeField]
	public XRLevelGenerator level;
    
    GameObject currentDragon;
    GameObject nextDragon;
    public GameObject dragonInit;
    public bool featurePaused;
    public bool dragonCasting;

    private int dragonLevel;
    
    [System.Serializable]
    public class DragonSettings
    {
        public GameObject prefab;
        public bool move;
        public float featureInterval;
    }
    public DragonSettings[] dragonPrefab;

    public Transform dragonPosition;

    public float featureInterval = 10f;
	public float distanceFactor = 15f;
	public float featureGenerateDistance =70f;
    
    [System.Serializable]
    public class Feature
    {
        public GameObject feature;
        public int repeatAfter;
        public int current;
    }
    public Feature[] features;

	XRGameFeature lastFeature;
	float deltaFeatureInterval;
	float lastFeatureOver;
	bool featuring = false;
    
    bool fireballsComing=false;
    bool warning=false;


    public class GeneratedFeature
    {
        public GameObject obj;
        public bool move;
    }
    /// <summary>
    /// Keyed by each feature's own GameObject, so RemoveFeature can drop single entries while
    /// dragon death and game over destroy them all at once.
    /// </summary>
    private Dictionary<GameObject, GeneratedFeature> generatedFeatures = new Dictionary<GameObject,GeneratedFeature>();

    [ClientRpc]
    void RpcPlayDragonAnimation(NetworkIdentity dragonId)
    {
        PlayDragonAnimation(dragonId.gameObject);
    }

    void PlayDragonAnimation(GameObject dragon)
    {
        // The dragon is reparented under a new instance of dragonInit at dragonPosition and zeroed
        // locally, so it follows that instance's transform.
        GameObject dragonObj = Instantiate(dragonInit);
        dragonObj.transform.parent = dragonPosition;
        dragon.transform.parent = dragonObj.transform;
        dragon.transform.localPosition=Vector3.zero;
        dragon.transform.localRotation=Quaternion.identity;
    }

    protected override void OnGameStart()
    {
        // The callback is static, so it is reassigned on each start to route passed features back
        // to this controller.
        XRGameFeature.OnFeaturePassed = FeaturePassed;
        featurePaused=false;
        featuring=false;
        // Cancels a NextDragon still pending from an earlier dragon's death, so a restart does not
        // spawn an extra dragon.
        CancelInvoke("NextDragon");
        level.moving=true;
        if(currentDragon)
            Destroy(currentDragon);
        dragonLevel=0;
        NextDragon();
    }
    public void NextDragon()
    {
        // dragonLevel is advanced only at the end of this method, so here it indexes the dragon
        // being spawned.
        currentDragon = nextDragon= Instantiate(dragonPrefab[dragonLevel].prefab);
        nextDragon.transform.position = dragonPosition.position;
        nextDragon.transform.rotation = dragonPosition.rotation;
        deltaFeatureInterval = dragonPrefab[dragonLevel].featureInterval;

        // The last entry ends the game on death instead of scheduling another dragon; with three
        // entries, only index 2 is wired to GameVictory.
        if (dragonLevel == dragonPrefab.Length - 1)
        {
            nextDragon.GetComponent<XRMonster>().OnEntityDied += (f) =>
            {
                GameVictory();
            };
        }
        else
        {
            nextDragon.GetComponent<XRMonster>().OnEntityDied += Dragon_OnEntityDied;
        }
        level.moving=dragonPrefab[dragonLevel].move;
        NetworkServer.Spawn(nextDragon);


        // The Rpc is sent only when this instance is not also a client; the local call below
        // reparents the server's copy either way.
        if(!isClient){
            RpcPlayDragonAnimation(nextDragon.GetComponent<NetworkIdentity>());
        }
        PlayDragonAnimation(nextDragon);
        dragonLevel++;
    }

    [ClientRpc]
    void RpcFireballsWarning(){
        if(XRUIRoot.Instance)
            XRUIRoot.Instance.ShowFireballsWarning(4);
    }

    protected override IEnumerator OnGameOver()
    {
        level.moving = false;
        CancelInvoke("NextDragon");
        gameOver=true;
        Started=false;
        yield return new WaitForSeconds(1);
        foreach (var featureKV in generatedFeatures)
        {
            Destroy(featureKV.Value.obj);
        }
        generatedFeatures.Clear();
    }


    void Update()
    {
        if(Input.GetKeyDown(KeyCode.F3)){
            foreach(var user in FindObjectsOfType<XRNetworkFighter>())
            {
                user.RpcClearUI();
            }
            StartGame();
        }
        if (!isServer)
            return;
        
        if (!Started)
            return;

        // warning latches so RpcFireballsWarning fires once per paused stretch, and it resets once
        // the pause ends.
        if(featurePaused){
            if(!warning){
            warning=true;
            RpcFireballsWarning();
            }
        }else{
            warning=false;
        }
        // For example, with lastFeatureOver 20, featureInterval 10 and deltaFeatureInterval 5, the
        // next feature spawns once Time.time passes 35.
        if(!featurePaused && !featuring && lastFeatureOver+featureInterval+deltaFeatureInterval<Time.time)
        {
            GenerateRandomFeature();
        }
    }

    void GenerateRandomFeature()
    {
        var possible =new List<Feature>();
        foreach(var f in features){
            // Every counter drops by one on each spawn, and any counter at or below zero is
            // eligible. The chosen feature is reset to repeatAfter, so with repeatAfter 3, a
            // feature picked at spawn n becomes eligible again at spawn n+3.
            f.current--;
            if(f.current<=0)
                possible.Add(f);
        }
        int i=Random.Range(0,possible.Count);
        var feature = possible[i].feature;
        possible[i].current=possible[i].repeatAfter;
        var fobj = Instantiate(feature);

        // The object has no parent here, so localPosition is its world position,
        // featureGenerateDistance ahead on z.
        fobj.transform.localPosition=new Vector3(0,0,featureGenerateDistance);
        lastFeature=fobj.GetComponent<XRGameFeature>();
        GeneratedFeature gf= new GeneratedFeature();
        gf.move = lastFeature.move;
        gf.obj = fobj;
        generatedFeatures[fobj] = gf;
        lastFeature.startTime=Time.time;
        lastFeature.startPosition=lastFeature.transform.position;
        NetworkServer.Spawn(fobj);

        // A non-moving feature restarts the spawn timer at once; a moving one holds featuring
        // until FeaturePassed releases it.
        if(lastFeature.move){
            featuring=true;
        }
        else{
            lastFeatureOver=Time.time;
        }
    }
    public void FeaturePassed(XRGameFeature feature)
    {
        // The callback is static and can arrive after this controller is destroyed or disabled,
        // and a coroutine cannot start on such an object.
        if(this && gameObject && gameObject.activeInHierarchy)
            StartCoroutine(RemoveFeature(feature.gameObject,5));

        // Only the most recent feature clears featuring and restarts the timer; older features
        // that pass are just scheduled for removal.
        if(lastFeature==feature){
            featuring=false;
            lastFeatureOver= Time.time;
        }
    }
    IEnumerator RemoveFeature(GameObject feature, float time)
    {
        yield return new WaitForSeconds(time);
        if (generatedFeatures.ContainsKey(feature))
        {
            generatedFeatures.Remove(feature);
        }
        Destroy(feature.gameObject);
    }
    private void Dragon_OnEntityDied(XRMonster obj)
    {
        foreach (var featureKV in generatedFeatures)
        {
            Destroy(featureKV.Value.obj);
        }
        generatedFeatures.Clear();
        level.moving=false;
        featurePaused=false;
        // nextDragon still refers to the dragon that just died, so it is destroyed after 3 seconds
        // and its successor spawns after 5.
        Invoke("NextDragon",5);
        Destroy(nextDragon,3);
    }
}
