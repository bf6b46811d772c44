/*
 * A singleton camera rig that, in each LateUpdate while its child Camera is active, animates
 * field-of-view zooms and, when a PlayMaker FSM's "isFollowing" bool is true, places the rig
 * behind the player and facing the target. Init caches the child camera, the FSM and that bool,
 * and publishes the rig to the global "gameCamera" variable. Start finds the player and enemy by
 * tag, and SetPlayer and SetTarget can replace them. StartCameraZoom, OnUpdateCameraZoom, both
 * Reset overloads and OnDisable share the zoom fields. A timed Reset records the camera's local
 * pose, which only UpdateTransform eases back to identity.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;



    public class GameCamera : MonoSingleton<GameCamera> {

        #region Myth

        public float _distFromPlayer;
        public float _xOffsetFromPlayer;
        public float _xOffsetPos = 0f;
        public float _heightFromPlayer;
        /// <summary>
        /// These are the fixed pitch and roll that SetRotate(float) applies, so only the yaw
        /// follows the player.
        /// </summary>
        public float _RotateAngleX = 7.999983f;
        public float _RotateAngleZ = 0.9852017f;

        protected bool _followToPlayer = false;
        #endregion


        protected static float distMoveStep = 5f;

        public Camera      targetCamera { get; private set; }
        protected Transform _TM;
        protected Transform _cameraTM;
        protected GameObject _player;
        protected GameObject _target;

        public float defaultFieldOfView = 40f;

        protected PlayMakerFSM _FSM;
        protected FsmBool _isFollowing;

        /// <summary>
        /// A timed reset is in progress exactly while resetEnd holds a value, and resetBegin and
        /// resetEnd are always cleared together.
        /// </summary>
        protected bool isReseting { get { return resetEnd != null; } }
        protected float? resetBegin;
        protected float? resetEnd;
        protected float resetFovFrom;
        protected Vector3 resetPosFrom;
        protected Quaternion resetRotFrom;

        protected float zoomBeginTime;
        protected float zoomEndTime;
        protected float zoomBeginValue;
        protected float zoomEndValue;
        protected float zoomDuration;
        protected bool isActiveZoom;

        #region Property
        public Transform TM
        {
            get {
                if(_TM == null) {
                    _TM = transform;
                }
                return _TM;
            }
            protected set { _TM = value; }
        }
        public Transform cameraTM {
            get {
                return _cameraTM;
            }
            protected set { _cameraTM = value; }
        }

        public bool TargetActive
        {
            get
            {
                return targetCamera != null && targetCamera.isActiveAndEnabled;
            }
        }

        protected Vector3 playerPos
        {
            get
            {
                // If the player or target is missing, the world origin is used in its place, so
                // UpdateTransform still runs rather than failing.
                return _player != null ? _player.transform.position : Vector3.zero;
            }
        }

        protected Vector3 targetPos
        {
            get
            {
                return _target != null ? _target.transform.position : Vector3.zero;
            }
        }


        public float distFromPlayer {
            get {
                return _distFromPlayer;
            }
            set {
                // A negative value clamps to 0, so -3 is stored as 0. Writing the field directly
                // skips this clamp.
                _distFromPlayer = Mathf.Max(0, value);
            }
        }
        public bool isFollowing
        {
            // Without the FSM or its bool, following reads as false and writes are dropped, so
            // LateUpdate never moves the rig.
            get { return _isFollowing != null ? _isFollowing.Value : false; }
            set { if(_isFollowing != null) _isFollowing.Value = value; }
        }

        /// <summary>
        /// This is an exact float comparison, so any value other than the default counts as zoomed,
        /// including mid-zoom.
        /// </summary>
        public bool isZommed { get { return fieldOfView != defaultFieldOfView; } }

        public float fieldOfView {
            get {
                // Without a camera, reads return the default value and writes are ignored.
                return targetCamera != null ? targetCamera.fieldOfView : defaultFieldOfView;
            }
            protected set {
                if (targetCamera != null) {
                    targetCamera.fieldOfView = value;
                }
            }
        }
        #endregion


#region Init
        public override void Init() {
            base.Init();

            targetCamera = GetComponentInChildren<Camera>();
            _FSM = GetComponent<PlayMakerFSM>();
            TM = transform;
            cameraTM = targetCamera ? targetCamera.transform : null;

            FsmGameObject gameCameraGO = PlayMakerGlobals.Instance.Variables.GetFsmGameObject("gameCamera");
            gameCameraGO.Value = gameObject;
            if (_FSM != null) {
                _isFollowing = _FSM.FsmVariables.GetFsmBool("isFollowing");
            }

            isActiveZoom = false;
        }

        public override bool destroyOnLoad {
            get {
                return true;
            }
        }

        public override void OnReset() {
        }

#endregion


        // Use this for initialization
        void Start () {

            // These tag lookups run once, so objects spawned later must be passed in through
            // SetPlayer or SetTarget.
            _player = GameObject.FindGameObjectWithTag("Player");
            _target = GameObject.FindGameObjectWithTag("Enemy");
        }

        public void SetPlayer(GameObject go) {
            _player = go;
        }

        public void SetTarget(GameObject go) {
            _target = go;
        }

        void LateUpdate() {

            if (TargetActive == false) {
                return;
            }

            // The zoom advances every frame, even when following is off.
            OnUpdateCameraZoom();
            if (isFollowing) UpdateTransform();
        }

        void OnUpdateCameraZoom() {
            if (isActiveZoom) {
                if (Time.time < zoomEndTime) {
                    // With a begin time of 10, a duration of 2 and a current time of 11, the
                    // fraction is 0.5, so a zoom from 60 to 40 gives 50.
                    float value = Mathf.Clamp01((Time.time - zoomBeginTime) / zoomDuration);
                    fieldOfView = Mathf.Lerp(zoomBeginValue, zoomEndValue, value);
                }
                else {
                    // On the first frame at or past the end time, the field of view snaps to the
                    // exact target and the zoom stops.
                    fieldOfView = zoomEndValue;
                    isActiveZoom = false;
                }
            }
        }


        public void Reset()
        {
            // The instant reset cancels any timed reset, zeroes the local pose, restores the
            // default field of view, then places the rig right away.
            resetBegin = null;
            resetEnd = null;

            ResetCameraTransform();
            ResetCameraZoom();
            UpdateTransform();
        }

        public void StopReset()
        {
            resetBegin = null;
            resetEnd = null;
        }

        public void Reset(float duration)
        {
            if (gameObject.activeSelf == false) {
                return;
            }

            // A negative duration is ignored, zero falls through to the instant reset, and a timed
            // reset needs a camera.
            if (duration < 0) {
                return;
            } else if (duration == 0) {
                Reset();
                return;
            } else if (targetCamera == null) {
                return;
            }

            resetBegin = Time.time;
            resetEnd = Time.time + duration;

            if (cameraTM != null) {
                // The start pose is captured here so UpdateTransform can lerp it to zero and
                // identity.
                resetPosFrom = cameraTM.localPosition;
                resetRotFrom = cameraTM.localRotation;
            }
            // The field of view returns to the default over the same duration. If it is already
            // the default, StartCameraZoom sets it at once.
            StartCameraZoom(defaultFieldOfView, duration);
        }

        void ResetCameraTransform() {
            if (cameraTM == null) {
                return;
            }

            if (cameraTM != null) {
                cameraTM.localPosition = Vector3.zero;
                cameraTM.localRotation = Quaternion.identity;
            }
        }

        void ResetCameraZoom() {
            StopCameraZoom();
            fieldOfView = defaultFieldOfView;
        }

        public void StartCameraZoom(float targetFov, float duration) {
            if (gameObject.activeSelf == false) {
                return;
            }

            // A non-positive duration, or a target equal to the current value, sets the value at
            // once and cancels any running zoom.
            if (duration <= 0 || targetFov == fieldOfView) {
                StopCameraZoom();
                fieldOfView = targetFov;
            } else {
                zoomBeginTime = Time.time;
                zoomEndTime = zoomBeginTime + duration;
                zoomDuration = duration;
                // The zoom starts from the current value, so interrupting a zoom continues
                // smoothly instead of jumping.
                zoomBeginValue = fieldOfView;
                zoomEndValue = targetFov;
                isActiveZoom = true;
            }
        }


        public void StopCameraZoom() {
            isActiveZoom = false;
        }


        public void UpdateTransform()
        {

            // This is the horizontal unit direction from player to target. If both are at the same
            // spot, it stays zero.
            Vector3 vTemp = targetPos - playerPos;
            vTemp.y = 0;
            vTemp.Normalize();

            // Cross(forward, up) points to the left in Unity's coordinates, for example
            // (0,0,1)×(0,1,0) = (-1,0,0).
            Vector3 vOffsetpos = Vector3.Cross(vTemp, Vector3.up);
            float xOffsetFromPlayer = _xOffsetFromPlayer;

            Vector3 vDir = targetPos - playerPos + vOffsetpos * xOffsetFromPlayer;
            vDir.Normalize();
            // The y value is zeroed after normalizing, so a height difference leaves vDir shorter
            // than 1, which shortens the follow distance.
            vDir.y = 0;

            float heightFromPlayer = _heightFromPlayer;

            // With the player at the origin, the target at (0,0,10), offsets of 0, a distance of 5
            // and a height of 3, the rig lands at (0,3,-5) with a yaw of 0.
            Vector3 vDest = playerPos - vDir * _distFromPlayer;
            // A positive _xOffsetPos moves the rig toward the right, opposite the left vector.
            vDest -= vOffsetpos * _xOffsetPos;

            vDest.y = playerPos.y + heightFromPlayer;
            TM.position = vDest;

            Quaternion quad = Quaternion.FromToRotation(new Vector3(0, 0, 1), vDir);
            // Only the yaw is taken from vDir, and pitch and roll come from the fixed fields.
            SetRotate(quad.eulerAngles.y);

            if (isReseting) {
                // This is the elapsed fraction of the reset, clamped to 1 once the end time has
                // passed.
                float value = Mathf.Clamp01((Time.time - resetBegin.Value) / (resetEnd.Value - resetBegin.Value));
                if (cameraTM != null) {
                    cameraTM.localPosition = Vector3.Lerp(resetPosFrom, Vector3.zero, value);
                    cameraTM.localRotation = Quaternion.Lerp(resetRotFrom, Quaternion.identity, value);
                }

                // Clearing the reset state at 1 ends it, so later frames leave the camera's local
                // pose alone.
                if (value == 1) {
                    resetBegin = null;
                    resetEnd = null;
                }
            }
        }

        public void SetPosition(Vector3 pos) {
            TM.position = pos;
        }

        public void SetRotate(Quaternion rot) {
            TM.rotation = rot;
        }

        public void SetRotate(float angleY) {
            TM.rotation = Quaternion.Euler(_RotateAngleX, angleY, _RotateAngleZ);
        }

        public void SendFsmEvent(string eventName) {
            if (_FSM == null) {
                return;
            }

            // Without an FSM, the event is silently dropped.
            _FSM.SendEvent(eventName);
        }

        void OnDisable() {
            // Disabling the rig freezes any zoom in progress at its current value.
            isActiveZoom = false;
        }
    }
