/*
 * Runs one battle vehicle, for both the local player's own units and mirrored remote ones. It
 * handles selection, a queue of up to ten waypoints, targeting, ammunition reload, damage and a
 * timed death sequence. Own vehicles keep their waypoints as spawned Nap objects and send every
 * add or removal to other peers by RPC; remote copies keep bare Vector3 positions and rebuild the
 * same queue from those RPCs. Each change to the queue ends in prepMove, which points the platform
 * at the first waypoint or stops it. Position, heading, turret angle and HP travel in the uLink
 * serialization stream as scaled integers.
 */
using UnityEngine;
using System;
using System.Collections;

public class Vehicle : uLink.MonoBehaviour  {

    public VehiclePrefab prefab;
    public delegate void SelectedHandler(bool selected);
    public delegate void NapCreateHandler(Vector2 position);
    public delegate void NapDeleteHandler(int index);
    public delegate void NapOverHandler(bool over, int index);
    public event SelectedHandler OnSelected;
    public event NapCreateHandler OnNapCreate;
    public event NapDeleteHandler OnNapDelete;
    public event NapOverHandler OnNapOver;

    private Platform platform;
    private Turret turret;
    private LifeBar lifebar;
    public GameObject onFire;
    public AudioClip aS;
    public AudioClip aF;

    private GameObject nap_obj;
    private Selector selector;
    private GameObject fip_obj;
    [NonSerialized]
    public bool IsMine;
    public VehicleMeta Param { get; private set; }

    public GO.Battle.Ammunition ammo { get; private set; }
    public Transform target { get; private set; }
    public bool targetMTR { get; private set; }
    public bool alive { get; private set; }
    /// <summary>
    /// Own vehicles store Nap components here and remote copies store Vector3 values, so each cast
    /// below depends on IsMine.
    /// </summary>
    System.Collections.ArrayList naps = new System.Collections.ArrayList();

    /// <summary>
    /// Ammunition is loaded before the network branch, so it also exists in a local game. In a
    /// local game the network view is destroyed, and NetView and the cached transforms are left
    /// unset.
    /// </summary>
    void Awake()
    {
        if (Param == null) {
            Param = DataStore.GetVehicle(prefab);
        }
        alive = true;
        platform = transform.Find("Platform").GetComponent<Platform>();
        turret = transform.Find("Turret").GetComponent<Turret>();
        lifebar = transform.Find("LifeBar").GetComponent<LifeBar>();
        LoadAmmunition();
        if (Constractor.LocalGame) {
            Destroy(uLink.NetworkView.Get(this));
            return;
        } else {
            NetView = uLink.NetworkView.Get(this);
            IsMine = NetView.isMine;
            _myTransform = transform;
            _myRigidbody = rigidbody;
            _turretTransform = turret.transform;
        }
    }

    void Start()
    {
        if (IsMine) 
        {
            selector = transform.Find("selector").GetComponent ("Selector") as Selector;
            // The waypoint prefab is loaded only for vehicles that can move; NapCreate returns
            // early when Speed is 0, so it never uses the unloaded prefab.
            if (Param.Speed > 0)
                nap_obj = Resources.Load("HUD/NAP") as GameObject;
            fip_obj = Resources.Load("HUD/FIP") as GameObject;
        } else {
            // Remote vehicles count as vehicle-type targets, and their selector and life bar are
            // restyled to set them apart from own units.
            targetMTR = true;
            selector = transform.Find ("selector").GetComponent("Selector") as Selector;
            selector.renderer.material = Resources.Load("HUD/selector mtr") as Material;
            lifebar.renderer.materials[1].color = new Color( 0.358f, 0.673f, 0.94f, 1);
        }
    }

    #region Events

    public void Selected (bool selected)
    {
        // Selecting an already selected own unit clears all its waypoints instead of toggling
        // selection.
        if (selector.enabled && selected && IsMine) 
        {
            NapDestroy(0);
            return;
        }
        if (OnSelected != null)
            OnSelected(selected);
        selector.enabled = selected;

        if (!IsMine)
            return;

        if (target)
            showTarget(selected);
        showNaps(selected);
        if (selected) {
            audio.clip = aS;
            audio.Play();
        }
    }

    /// <summary>
    /// Adds a waypoint at the end of the queue. The check below caps the queue at ten entries, and
    /// dead or immobile vehicles ignore the call.
    /// </summary>
    public void NapCreate (Vector3 coordinates) 
    {
        if (Param.Speed == 0 || !alive)
            return;
        if (naps.Count > 9)
            return;
        if (OnNapCreate != null)
            OnNapCreate (ExtendedMonoBehavior.V2 (coordinates));

        GameObject napObject = Instantiate(nap_obj, coordinates, Quaternion.identity) as GameObject;
        Nap nap = napObject.GetComponent("Nap") as Nap;
        nap.vehicle = this;
        // ArrayList.Add returns the new element's position, so each Nap knows its own index in the
        // queue.
        nap.index = naps.Add (nap);

        if (!Constractor.LocalGame) {
            NetView.RPC("nAdd", uLink.RPCMode.Others,
                        resizeAxis (coordinates.x),
                        resizeAxis (coordinates.z)
            );
        }

        prepMove();
    }
    
    [RPC]
    void nAdd (Int16 x, Int16 z) 
    {
        if (IsMine) return;
        naps.Add(new Vector3(resizeAxis (x), 0, resizeAxis (z)));
        prepMove();
    }

    /// <summary>
    /// Fades every waypoint from index to the end, which is the set NapDestroy(index) would remove.
    /// </summary>
    public void napOver (bool over, int index) 
    {
        if (OnNapOver != null)
            OnNapOver (over, index);

        if (over) {
            for (int i = index; i < naps.Count; i ++)
                ((Nap)naps[i]).fadeIn ();
        } else {
            for (int i = index; i < naps.Count; i ++)
                ((Nap)naps[i]).fadeOut ();
        }
    }
    
    public void NapDestroy (int index) 
    {
        if (OnNapDelete != null)
            OnNapDelete (index);

        // Deletes from the end back to index, so RemoveAt never shifts an entry that is still to
        // be visited. With five waypoints and index 2, entries 4, 3 and 2 go and 0 and 1 remain.
        for (int i = (naps.Count - 1); i >= index; i--) {
            ((Nap)naps[i]).destroy ();
            naps.RemoveAt(i);
        }
        if (!Constractor.LocalGame) {
            // The index is sent as a byte, which is enough because the queue never holds more than
            // ten entries.
            NetView.RPC("nDel", uLink.RPCMode.Others, (byte)index);
        }
        
        prepMove();
    }
    
    [RPC]
    void nDel (byte index)
    {
        if (IsMine) return;
        for (int i = (naps.Count - 1); i >= index; i--) {
            naps.RemoveAt(i);
        }
        prepMove();
    }

    /// <summary>
    /// Drops the waypoint the vehicle just reached. The owner sends that waypoint's position rather
    /// than an index, so a peer removes its first entry only when the positions agree.
    /// </summary>
    void firstNapDestroy() 
    {
        if (IsMine) {
            if (!Constractor.LocalGame)
                NetView.RPC("fnDel", uLink.RPCMode.Others, resizeAxis(((Nap)naps[0]).myPosition.x), resizeAxis(((Nap)naps[0]).myPosition.z));
            ((Nap)naps[0]).destroy ();
            naps.RemoveAt(0);
            if (OnNapDelete != null)
                OnNapDelete (-1);
            // After the head is removed every index shifts down by one, so stored indexes are
            // renumbered to keep NapDestroy and napOver aligned.
            sortNapsIndexes();
        } else {
            if (naps.Count > 0)
                naps.RemoveAt (0);
        }
        prepMove();
    }

    [RPC]
    void fnDel (Int16 x, Int16 z)
    {
        // Both sides hold positions rounded to hundredths, so an entry sent by nAdd compares equal
        // to the same point here.
        if (naps.Count > 0 && new Vector3(resizeAxis(x), 0, resizeAxis(z)) == (Vector3)naps[0]) {
            firstNapDestroy();            
        }
    }

    void sortNapsIndexes ()
    {
        for (int i = 0; i < naps.Count; i ++)
            ((Nap)naps[i]).index = i;
    }
    
    void showNaps (bool trigger) 
    {
        foreach (Nap n in naps)
            n.visible(trigger);
    }

    public void setTarget(Vector3 coordinates) 
    {
        if (!alive)
            return;

        audio.clip = aF;
        audio.Play();

        if (target)
            unsetTarget();
        // A ground target is a spawned marker object. targetMTR false marks it as something
        // unsetTarget must destroy rather than deselect.
        target = Instantiate(fip_obj.transform, coordinates, Quaternion.identity) as Transform;
        targetMTR = false;
        turret.SetTarget(target);
    }

    public void SetTarget(Transform opp)
    {
        if (!alive)
            return;
        audio.clip = aF;
        audio.Play();
        // The old target is cleared before the tag check, so aiming at anything not tagged
        // opponent leaves the vehicle with no target.
        if (target)
            unsetTarget();
        if (opp.tag != "opponent" )
            return;
        target = opp;
        targetMTR = true;
        target.GetComponent<Vehicle>().Selected (true);
        turret.SetTarget(target);
    }
    

    public void unsetTarget ()
    {
        if (!target)
            return;

        // Vehicle targets are only deselected, because they are not owned here; ground markers are
        // destroyed.
        if (targetMTR) {
            target.GetComponent<Vehicle>().Selected (false);
            target = null;
        } else
            Destroy(target.gameObject);

        turret.UnsetTarget();
    }

    void showTarget(bool trigger)
    {
        if (targetMTR) {
            target.GetComponent<Vehicle>().Selected (trigger);
        } else {
            target.GetComponent<Nap>().visible(trigger);
        }
    }
    
    #endregion

    /// <summary>
    /// When the queue is empty the platform is stopped. When waypoints exist but the vehicle cannot
    /// move, the call returns without stopping it.
    /// </summary>
    void prepMove ()
    {
        if (naps.Count > 0) {
            if (Param.Speed == 0 || !alive)
                return;
            if (IsMine)
                platform.setDestination(((Nap)naps[0]).myPosition);
            else
                platform.setDestination((Vector3)naps[0]);
        }
        else 
            platform.fullStop();
    }

    public void platformArrived ()
    {
        // In a local game a remote copy just stops; otherwise reaching a waypoint pops it, and
        // prepMove then heads for the next one.
        if (!IsMine && Constractor.LocalGame) {
            platform.fullStop ();
            return;
        }
        firstNapDestroy();
    }

    #region ammunition
    public void startReloading () 
    {
        // Starting a reload drops a ground target but keeps a vehicle target.
        if (!targetMTR && target)
            unsetTarget();
            
        // Reload times up to 10 complete at once; longer ones run the life bar's reload coroutine.
        if (ammo.Param.Reload > 10) 
            StartCoroutine(lifebar.reload(ammo.Param.Reload));
        else 
            reloaded ();
    }
    
    public void reloaded () 
    {
        turret.reloaded = true;
    }

    void LoadAmmunition ()
    {
        ammo = Param.Ammunition.InstantiatePrefab (turret.transform);
        
        if (ammo == null) {
            Debug.Log ("Missing Ammunition Instance");
            milaFen.SrvLog.Error ("Vehicle.LoadAmmunition", "Null Ammunition Instance");
        }
    }

    #endregion

    public void GetDamage (int pow)
    {
        // Only the owner, or any vehicle in a local game, applies damage; remote copies take HP
        // from the stream instead.
        if (!IsMine && !Constractor.LocalGame)
            return;
        if (!alive)
            return;
        // Defence is subtracted first, so a hit of 30 against Defence 10 takes 20 HP.
        pow -= Param.Defence;
        if (lifebar.subtractHP(pow)) {
            alive = false;
            StartCoroutine(destroy());
        }
    }

    IEnumerator destroy ()
    {
        // Clearing the tag first stops this vehicle from being accepted by SetTarget, which only
        // takes opponent-tagged transforms.
        tag = "Untagged";
        unsetTargets ();
        // The death sequence is spread over 0.15, 0.1 and 0.3 seconds: collider and life bar off,
        // then the fire effect, then the parts freeze on their last animation frame.
        yield return new WaitForSeconds (0.15f);
        collider.enabled = false;
        lifebar.enabled = false;
        if (IsMine) {
            if (target)
                unsetTarget();
            NapDestroy(0);
            showNaps(false);
        }

        yield return new WaitForSeconds (0.1f);
        GameObject fire = Instantiate (onFire, transform.position, Quaternion.identity) as GameObject;
        fire.transform.parent = transform;
        yield return new WaitForSeconds (0.3f);
        platform.rigidbody.mass +=3;
        platform.fullStop ();
        turret.GetComponent<AnimTextureUV>().lastFrame();
        turret.enabled = false;
        platform.GetComponent<AnimTextureUV>().lastFrame();
        platform.enabled = false;
    }
    
    /// <summary>
    /// Scans both own and opponent lists so that no living vehicle keeps aiming at this one.
    /// </summary>
    void unsetTargets ()
    {
        foreach (Vehicle v in Coordinator.vehicle) {
            if (v && v.alive && v.target == this.transform)
                v.unsetTarget();
        }
        foreach (Vehicle o in Coordinator.opponents) {
            if (o && o.alive && o.target == this.transform)
                o.unsetTarget();
        }
    }

    #region network 
    bool _syncMove;
    int _syncHp;
    Transform _myTransform;
    Transform _turretTransform;
    Rigidbody _myRigidbody;
    [NonSerialized]
    public uLink.NetworkView NetView;

    void uLink_OnSerializeNetworkView ( uLink.BitStream stream, uLink.NetworkMessageInfo info)
    {
        // The reading branch must consume fields in exactly the order they are written here: move
        // flag, velocity x and z, position x and z, body angle, turret angle, HP.
        if (stream.isWriting) {
            if (!IsMine)
                return;
            stream.Write (platform.move);
            stream.Write (resizeAxis (_myRigidbody.velocity.x));
            stream.Write (resizeAxis (_myRigidbody.velocity.z));
            stream.Write (resizeAxis (_myTransform.position.x));
            stream.Write (resizeAxis (_myTransform.position.z));
            stream.Write (resizeAngle(_myTransform.rotation.eulerAngles.y));
            stream.Write (resizeAngle(_turretTransform.rotation.eulerAngles.y));
            stream.Write ((UInt16)lifebar.currentHP);
        } else {
            if (IsMine)
                return;
            _syncMove = stream.Read<bool>();
            if (_syncMove != platform.move) {
                platform.move = _syncMove;
                if (GO.Settings.vehicleSmoke)
                    platform.smoke.emit = _syncMove;
                
            }

            Vector3 syncVelocity = new Vector3(resizeAxis (stream.Read<Int16>()),
                                               0,
                                               resizeAxis (stream.Read<Int16>())
            );

            Vector3 syncPosition = new Vector3 (resizeAxis (stream.Read<Int16>()), 
                                                0,
                                                resizeAxis (stream.Read<Int16>())
                                                );
            // Lag is how long the packet took to arrive. Position is pushed forward along velocity
            // by that time, so x 10.00 with velocity 2.00 and 0.1 s of lag gives 10.20.
            float lag = (float)(uLink.Network.time - info.timestamp);

            _myTransform.position = syncPosition +  syncVelocity * lag;
            _myTransform.rotation = Quaternion.AngleAxis (resizeAngle(stream.Read<UInt16>()), Vector3.up);
            _turretTransform.rotation = Quaternion.Euler (0, resizeAngle(stream.Read<UInt16>()), 0);
            _syncHp = stream.Read<UInt16>();
            // HP coming from the owner can also kill a remote copy, which then runs the same death
            // sequence.
            if (alive && _syncHp != lifebar.currentHP) {
                if (lifebar.setHP (_syncHp)) {
                    alive = false;
                    StartCoroutine(destroy());
                }
            }
        }
    }

    void uLink_OnNetworkInstantiate (uLink.NetworkMessageInfo info)
    {
        // Initial data carries two signed bytes, team then slot number. They name the object and
        // pick the slot in the own or opponent list.
        int team = info.networkView.initialData.ReadSByte();
        int number = info.networkView.initialData.ReadSByte();
        name = "vehicle-"+ team +"-"+number;
        if (IsMine) {
            tag = "vehicle";
            if (slotInRange (Coordinator.vehicle, number))
                Coordinator.vehicle[number] = this;
        } else {
            tag = "opponent";
            if (slotInRange (Coordinator.opponents, number))
                Coordinator.opponents[number] = this;
        }
    }

    private static bool slotInRange (System.Collections.ICollection slots, int index)
    {
        return slots != null && index >= 0 && index < slots.Count;
    }

    #endregion

    /// <summary>
    /// Stores a coordinate in hundredths, so 12.345 becomes 1235. Only values within ±327.67 fit in
    /// an Int16.
    /// </summary>
    private Int16 resizeAxis (float position)
    {
        return (short) Mathf.Round (position * 100);
    }

    private float resizeAxis (Int16 position)
    {
        return (float) position / 100;
    }

    /// <summary>
    /// Euler angles lie in 0 to 360, so the scaled value goes up to 36000 and fits in a UInt16. For
    /// example, 359.99 becomes 35999.
    /// </summary>
    private UInt16 resizeAngle (float angle)
    {
        return (UInt16) Mathf.Round (angle * 100);
    }

    private float resizeAngle (UInt16 angle)
    {
        return (float) angle / 100;
    }

}
