/*
 * Recognises poke, multi poke and caress gestures from the down, move and up touches on a face.
 * Each touch becomes a TouchGestureInfos that derives delta, angle and a four-way direction. It is
 * then passed through the check methods, which compare it with the timestamps in chronos and the
 * tallies in counters before those timestamps are updated for the new event. A match is dispatched
 * as a FaceGestureNotif carrying a MobiFaceGestureType id. init builds the state and calls start,
 * and the Activated property hooks or unhooks the face listeners through start and stop.
 */
using System;
using System.Collections.Generic;


using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.conf;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.ui.mobis;
using com.nordevo.project.phonefight.view.ui.mobis.faces;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.mobiface
{
    public class MobiFaceGestureAnalyser : NotifDispatcher
    {
        private const string CHRONO_TOUCH_UP = "chrono_up";
        private const string CHRONO_TOUCH_DOWN = "chrono_down";
        private const string CHRONO_TOUCH_MOVE = "chrono_move";
        private const string CHRONO_LAST_POKE = "chrono_last_poke";
        private const string CHRONO_LAST_MULTI_POKE = "chrono_last_multi_poke";
        private const string COUNTER_TOUCH_POKE = "counter_touch_poke";
        /// <summary>
        /// Both second limits are zero, so the TotalSeconds &gt; 0 checks in checkPoke pass for any
        /// down that comes later than the last poke.
        /// </summary>
        private const int LIMIT_SECONDS_POKE = 0;
        private const int LIMIT_SECONDS_MULTI_POKE = 0;
        private const int LIMIT_TOUCH_MULTI_POKE = 3;
        /// <summary>
        /// Two downs less than 300 ms apart count as a quick re-tap for multi poke.
        /// </summary>
        private const int LIMIT_MILLISECONDS_MULTI_POKE_TOUCH = 300;

        private const string CHRONO_MOVE_ONE_CARESS_START = "chrono_move_one_caress_start";
        private const string CHRONO_MOVE_ONE_CARESS_END = "chrono_move_one_caress_end";
        private const string CHRONO_LAST_CARESS = "chrono_last_caress";
        private const string CHRONO_START_MOVE_CARESS = "chrono_start_move_caress";
        private const string COUNTER_TOUCH_CARESS = "counter_touch_caress";
        private const int LIMIT_SECONDS_CARESS = 5;
        /// <summary>
        /// A caress stroke is a down followed by a move more than 100 ms later. Two strokes give
        /// CARESS, and a down more than 800 ms after the last stroke ended starts the tally over.
        /// </summary>
        private const int LIMIT_MILLISECONDS_ONE_CARESS = 100;
        private const int LIMIT_MILLISECONDS_BETWEEN_ONE_CARESS = 800;
        private const int LIMIT_ONE_CARESS_COUNT = 2;
        /// <summary>
        /// Moving continuously for longer than this since the last down or up also gives CARESS, in
        /// checkCaress2.
        /// </summary>
        private const int LIMIT_MILLISECONDS_CARESS_DURATION = 800;
        private const int LIMIT_MOVE_CARESS_COUNT = 300;

        private Face face;

        private DateTime now;

        private TouchGestureInfos currentTouchInfos;
        private TouchGestureInfos lastTouchInfos;
        private bool activated;
        private Dictionary<string, DateTime> chronos;
        private Dictionary<string, int> counters;

        /// <summary>
        /// True from a down until its stroke is counted or the finger is lifted; moves only count
        /// while it is set.
        /// </summary>
        private bool TEST_ONE_CARESS = false;
        /// <summary>
        /// Direction of the first move after a reset; None means the next move only records its
        /// direction.
        /// </summary>
        private GestureDirection DIRECTION_LAST_ONE_CARESS;

        public enum GestureDirection
        {
            None = 0,
            Up = 1,
            Right = 2,
            Down = 3,
            Left = 4
        }

        public enum DirectionChangeType
        {
            None = 0,
            Same = 1,
            Opposite = 2,
            ClockWise = 3,
            AntiClockWise = 4,
        }

        /// <summary>
        /// The parameterless form leaves chronos and counters null, so init must be called with a
        /// face before any touch is handled.
        /// </summary>
        public MobiFaceGestureAnalyser(Face f) { if (f != null) init(f); }
        public MobiFaceGestureAnalyser():this(null) {}

        public void init(Face f)
        {
            currentTouchInfos = new TouchGestureInfos();
            face = f;
            initChronos();
            initCounters();
            start();
        }

        private void initChronos()
        {
            chronos = new Dictionary<string, DateTime>();
            // Touch and poke times start at MinValue, so the first down looks far from any earlier
            // one: it never counts as a re-tap and always gives POKE.
            now = DateTime.Now;
            DateTime minDate = DateTime.MinValue;
            chronos[CHRONO_TOUCH_UP] = minDate;
            chronos[CHRONO_TOUCH_DOWN] = minDate;
            chronos[CHRONO_TOUCH_MOVE] = minDate;
            chronos[CHRONO_LAST_POKE] = minDate;
            chronos[CHRONO_LAST_MULTI_POKE] = minDate;
            chronos[CHRONO_LAST_CARESS] = now;
            chronos[CHRONO_MOVE_ONE_CARESS_START] = now;
            chronos[CHRONO_MOVE_ONE_CARESS_END] = now;
            chronos[CHRONO_START_MOVE_CARESS] = minDate;
        }

        private void initCounters()
        {
            counters = new Dictionary<string, int>();
            counters[COUNTER_TOUCH_POKE] = 0;
            counters[COUNTER_TOUCH_CARESS] = 0;
        }

        private void onFaceTouch(Notif n)
        {
            currentTouchInfos = new TouchGestureInfos(n as TouchNotif);
            currentTouchInfos.time = DateTime.Now;

            if (lastTouchInfos != null)
            {
                // Compared with the previous event of any type, not just the previous move.
                currentTouchInfos.directionChange = getDirectionChangeType(currentTouchInfos.direction, lastTouchInfos.direction);
            }

            // The checks run before the chronos below are updated, so they compare the new event
            // with the previous down, up and move times.
            checkPoke();
            checkCaress();
            checkCaress2();
            checkTickle();

            if (currentTouchInfos.Notif.Type == TouchNotif.DOWN){
                chronos[CHRONO_TOUCH_DOWN] = currentTouchInfos.time;
                // A down or an up restarts the caress clock, so checkCaress2 measures moving since
                // the last press or release.
                chronos[CHRONO_START_MOVE_CARESS] = currentTouchInfos.time;
            }

            if (currentTouchInfos.Notif.Type == TouchNotif.UP){
                chronos[CHRONO_TOUCH_UP] = currentTouchInfos.time;
                chronos[CHRONO_START_MOVE_CARESS] = currentTouchInfos.time;
            }

            if (currentTouchInfos.Notif.Type == TouchNotif.MOVE){
                chronos[CHRONO_TOUCH_MOVE] = currentTouchInfos.time;
            }
            
            lastTouchInfos = currentTouchInfos;
        }

        private void checkCaress()
        {
            TimeSpan spanOneCaress = currentTouchInfos.time - chronos[CHRONO_MOVE_ONE_CARESS_START];
            TimeSpan spanFromLastOneCaress = currentTouchInfos.time - chronos[CHRONO_MOVE_ONE_CARESS_END];
            
            if (currentTouchInfos.Notif.Type == TouchNotif.MOVE)
            {
                // The first move after a reset only records the direction, so that event cannot
                // count a stroke.
                if (DIRECTION_LAST_ONE_CARESS == GestureDirection.None)
                {
                    DIRECTION_LAST_ONE_CARESS = currentTouchInfos.direction;
                    return;
                }
                DirectionChangeType dc = getDirectionChangeType(currentTouchInfos.direction, DIRECTION_LAST_ONE_CARESS);

                if (TEST_ONE_CARESS)
                {
                    
                    // Same direction within 100 ms of the down: the stroke is still in progress
                    // and nothing changes.
                    if ((dc == DirectionChangeType.Same && spanOneCaress.TotalMilliseconds <= LIMIT_MILLISECONDS_ONE_CARESS))
                    {
                       //continué - ne rien faire
                        
                    }
                    else if(spanOneCaress.TotalMilliseconds > LIMIT_MILLISECONDS_ONE_CARESS)
                    {
                        // compter un / one
                        counters[COUNTER_TOUCH_CARESS]++;
                        // Past 100 ms, in any direction, the stroke counts once; clearing the flag
                        // stops later moves from counting it again until the next down.
                        TEST_ONE_CARESS = false;
                        chronos[CHRONO_MOVE_ONE_CARESS_END] = currentTouchInfos.time;

                        // For example: a down, one move that records the direction, a move 150 ms
                        // after the down, a lift, then within 800 ms another down and a move 150
                        // ms later. The tally reaches 2, CARESS is sent and the tally restarts.
                        if (counters[COUNTER_TOUCH_CARESS] >= LIMIT_ONE_CARESS_COUNT)
                        {
                            detect(MobiFaceGestureType.CARESS);
                            //reset
                            counters[COUNTER_TOUCH_CARESS] = 0;
                        }
                    }
                    else
                    {
                        //restart dot
                        DIRECTION_LAST_ONE_CARESS = GestureDirection.None;
                        // A different direction within 100 ms of the down cancels the stroke: the
                        // direction is forgotten and the tally cleared.
                        counters[COUNTER_TOUCH_CARESS] = 0;
                    }
                
                }
            }
            // A lift ends the stroke, and its time is what the next down measures the 800 ms gap
            // against.
            if (currentTouchInfos.Notif.Type == TouchNotif.UP)
            { 
                TEST_ONE_CARESS = false;
                chronos[CHRONO_MOVE_ONE_CARESS_END] = currentTouchInfos.time;
            }
            if (currentTouchInfos.Notif.Type == TouchNotif.DOWN)
            {
                // With a lift at 0 and a down at 900 ms, 900 > 800, so the tally and direction are
                // cleared; a down at 500 ms keeps them.
                if (spanFromLastOneCaress.TotalMilliseconds > LIMIT_MILLISECONDS_BETWEEN_ONE_CARESS)
                {
                    counters[COUNTER_TOUCH_CARESS] = 0;
                    DIRECTION_LAST_ONE_CARESS = GestureDirection.None;
                }
                chronos[CHRONO_MOVE_ONE_CARESS_START] = currentTouchInfos.time;
                TEST_ONE_CARESS = true;
            }

        }

        private void checkCaress2()
        {
            //a partir du CHRONO_START_MOVE_CARESS si on a bougé un certain temps -> caresse
            if ( (chronos[CHRONO_TOUCH_MOVE] - chronos[CHRONO_START_MOVE_CARESS]).TotalMilliseconds > LIMIT_MILLISECONDS_CARESS_DURATION)
            {
                // Moving the start to the latest move makes a long drag repeat CARESS about every
                // 800 ms; the check uses the move time recorded before this event, so it lags one
                // event behind.
                chronos[CHRONO_START_MOVE_CARESS] = chronos[CHRONO_TOUCH_MOVE];
                detect(MobiFaceGestureType.CARESS);
            }
        }

        private void checkTickle()
        {
        }

        private void checkPoke()
        {
            if (currentTouchInfos.Notif.Type == TouchNotif.DOWN)
            {
                TimeSpan spanFromLastTouchDown = currentTouchInfos.time - chronos[CHRONO_TOUCH_DOWN];
                TimeSpan spanFromLastPoke =      currentTouchInfos.time - chronos[CHRONO_LAST_POKE];
                TimeSpan spanFromLastMultiPoke = currentTouchInfos.time - chronos[CHRONO_LAST_MULTI_POKE];

                // With downs at 0, 200 and 400 ms, the first gives POKE, the second raises the
                // tally to 1, and the third raises it to 2, gives MULTI_POKE and resets the tally.
                if (spanFromLastTouchDown.TotalMilliseconds < LIMIT_MILLISECONDS_MULTI_POKE_TOUCH)
                {
                    
                    counters[COUNTER_TOUCH_POKE]++;

                    if (counters[COUNTER_TOUCH_POKE] >= 2 && spanFromLastMultiPoke.TotalSeconds > LIMIT_SECONDS_MULTI_POKE)
                    {
                        detect(MobiFaceGestureType.MULTI_POKE);
                        chronos[CHRONO_LAST_MULTI_POKE] = currentTouchInfos.time;
                        chronos[CHRONO_LAST_POKE] = currentTouchInfos.time;
                        counters[COUNTER_TOUCH_POKE] = 0;
                    }
                }
                else
                {
                    // A down that is not a quick re-tap clears the tally and, past the zero limit,
                    // gives POKE.
                    counters[COUNTER_TOUCH_POKE] = 0;
                    if (spanFromLastPoke.TotalSeconds > LIMIT_SECONDS_POKE) {
                        detect(MobiFaceGestureType.POKE);
                        chronos[CHRONO_LAST_POKE] = currentTouchInfos.time;
                    }
                }

            }
        }

        private void detect(string gestureType) {
            DispatchNotif(new FaceGestureNotif(FaceGestureNotif.GESTURE_DETECTED, gestureType));
        }

        public void start()
        {
            if (face != null)
            {
                Activated = true;
                face.AddNotifListener(TouchNotif.DOWN, onFaceTouch);
                face.AddNotifListener(TouchNotif.UP, onFaceTouch);
                face.AddNotifListener(TouchNotif.MOVE, onFaceTouch);
            }
        }

        public void stop()
        {
            if (face != null)
            {
                Activated = false;
                face.RemoveNotifListener(TouchNotif.DOWN, onFaceTouch);
                face.RemoveNotifListener(TouchNotif.UP, onFaceTouch);
                face.RemoveNotifListener(TouchNotif.MOVE, onFaceTouch);
                RemoveAllNotif();
            }
        }

        public bool Activated
        {
            get { return activated; }
            set 
            { 
                // Only a real change calls start or stop, which keeps the start and stop calls
                // that set Activated from recursing endlessly.
                if(value != activated){
                    activated = value;
                    if(activated) start();
                    else stop();
                }
            }
        }

        /// <summary>
        /// Takes degrees from Atan2. The ranges are open, so exactly 45, 135, -45 or -135 give
        /// None, while 90 gives Up and 180 gives Left.
        /// </summary>
        public static GestureDirection getDirection(float a){
            if (a < 45  && a > -45) return GestureDirection.Right;
            else if (a > 45  && a < 135 ) return GestureDirection.Up;
            else if (a > 135 || a < -135) return GestureDirection.Left;
            else if (a > -135&& a < -45 ) return GestureDirection.Down;
            else return GestureDirection.None;
        }

        /// <summary>
        /// a is the new direction and b the reference; the groups are tested in order and the first
        /// match wins. Any vertical a with a horizontal b lands in the ClockWise group, as with a
        /// Up and b Left. A horizontal a with a vertical b, such as a Left and b Up, matches no
        /// group and gives None, as does None paired with any other direction.
        /// </summary>
        public static DirectionChangeType getDirectionChangeType(GestureDirection a, GestureDirection b){
            if (a == b) return DirectionChangeType.Same;
            else if (
                    (a == GestureDirection.Up    && b == GestureDirection.Down) ||
                    (b == GestureDirection.Up    && a == GestureDirection.Down) ||
                    (a == GestureDirection.Left  && b == GestureDirection.Right) ||
                    (b == GestureDirection.Left  && a == GestureDirection.Right)
            ) return DirectionChangeType.Opposite;
            else if(
                    (a == GestureDirection.Up    && b == GestureDirection.Right) ||
                    (b == GestureDirection.Right && a == GestureDirection.Down) ||
                    (a == GestureDirection.Down  && b == GestureDirection.Left) ||
                    (b == GestureDirection.Left  && a == GestureDirection.Up)
            ) return DirectionChangeType.ClockWise;
            else if (
                    (a == GestureDirection.Up    && b == GestureDirection.Left) ||
                    (b == GestureDirection.Left  && a == GestureDirection.Down) ||
                    (a == GestureDirection.Down  && b == GestureDirection.Right) ||
                    (b == GestureDirection.Right  && a == GestureDirection.Up)
            ) return DirectionChangeType.AntiClockWise;
            else return DirectionChangeType.None;
            
        }

        /// <summary>
        /// Unhooks the face listeners without changing Activated, then runs the base cleanup.
        /// </summary>
        public override void Destroy()
        {
            if (face != null)
            {
                face.RemoveNotifListener(TouchNotif.DOWN, onFaceTouch);
                face.RemoveNotifListener(TouchNotif.UP, onFaceTouch);
                face.RemoveNotifListener(TouchNotif.MOVE, onFaceTouch);
            }
            base.Destroy();
        }

        public float lastX=0;
        public float lastY=0;

        private void onEnterFrame(Notif n)
        {

        }

        private void debug(string message)
        {
            DebugUtils.LOG("MobiFaceGestureAnalyser : " + message);
        }
    }



    /// <summary>
    /// Snapshot of one touch event: position, delta with its length and angle, direction, change
    /// from the previous event, and a timestamp.
    /// </summary>
    public class TouchGestureInfos
    {

        private TouchNotif notif;
        public float tx;
        public float ty;
        public float dx;
        public float dy;
        public float d;
        public float a;
        public bool isMoving;
        public MobiFaceGestureAnalyser.GestureDirection direction;
        public MobiFaceGestureAnalyser.DirectionChangeType directionChange;
        public DateTime time;

        /// <summary>
        /// With null the setter is skipped, leaving zeros, direction None and a default time.
        /// </summary>
        public TouchGestureInfos(TouchNotif tn) { if (tn != null) Notif = tn; }
        public TouchGestureInfos() : this(null) { }

        public TouchNotif Notif
        {
            get { return this.notif; }
            // The setter reads from the new notif at once, so it needs a non-null value, which the
            // constructor ensures.
            set { this.notif = value;
                tx = notif.ScreenX;
                ty = notif.ScreenY;
                dx = notif.DeltaX;
                dy = notif.DeltaY;
                // A dx of 3 and dy of 4 give d 5 and a about 53 degrees, which getDirection maps
                // to Up.
                d = (float)Math.Sqrt(dx * dx + dy * dy);
                a = (float)Math.Atan2(dy, dx) * (180 / Mathf.PI);
                if (dx != 0 || dy != 0) isMoving = true;
                else                    isMoving = false;
                
               if(isMoving) direction = MobiFaceGestureAnalyser.getDirection(a);
               else direction = MobiFaceGestureAnalyser.GestureDirection.None;
              
                // directionChange se calcule plus tard car il se calcule avec le dernier donc besoin back ward
            }
        }
    }

    /// <summary>
    /// Gesture ids carried in the FaceGestureNotif sent by detect.
    /// </summary>
    public class MobiFaceGestureType
    {
        public const string POKE = "face_gesture_poke";
        public const string MULTI_POKE = "face_gesture_multi_poke";
        public const string TICKLE = "face_gesture_tickle";
        public const string CARESS = "face_gesture_caress";
    }

}
