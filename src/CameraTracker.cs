/*
 * Turns the player's camera moves during a running battle into camera inputs for the world's input
 * provider. It is fed by each world tick and by the camera's drag or zoom event, which is hooked
 * while the world is primary. The first call sends the current view at once. After that, each move
 * is gathered into a pending input, which is filled in once the move is large enough and has
 * lasted long enough, up to a fixed number of commits.
 */
using UnityEngine;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

public class CameraTracker : TileWorldComponent
{
    IsoCamera camera;
    BattleDirector director;

    Vector2 start;
    Vector2 end;
    float startFov;
    float endFov;
    /// <summary>
    /// Tick at which the pending movement started or last stood still; it also stops a second call
    /// in the same tick from being handled.
    /// </summary>
    uint trackingTick;

    bool commited = false; //Set to true after an input has been sent
    bool started = false; // Flaged to true when the first input is created
    int commitCount = 0;

    PlayerInputTO input = new PlayerInputTO();

    int COMMIT_INTERVAL = 10;
    int MAX_COMMITS = 50;

    public CameraTracker()
    {

    }

    public override void OnPromotedToPrimaryWorld()
    {
        camera = WorldView.Current.Camera;
        camera.OnDragOrZoomChange += TrackCamera;
        director = World.FindComponent<BattleDirector>();
    }

    public override void OnDemotedFromPrimaryWorld()
    {
        if (camera != null)
        {
            camera.OnDragOrZoomChange -= TrackCamera;
        }
    }

    public override void Tick(float deltaTime)
    {
        TrackCamera();
    }

    public void TrackCamera(bool changed)
    {
        TrackCamera();
    }

    public void TrackCamera()
    {
        if (director != null && director.Stage == BattleDirectorStage.Started)
        {
            Vector2 cam = camera.GetCurrentPan();
            float fov = camera.CameraHeight;
            track(cam, fov, World.TickNumber);
        }
    }

    void track(Vector2 cam, float fov, uint tickNumber)
    {
        if (trackingTick == tickNumber)
        { // We already tracked this tick
            return;
        }

        if (commitCount >= MAX_COMMITS)
        {
            return;
        }

        // The first input carries tickCount 1, which the input processor plays as an instant jump
        // to this view.
        if (!started)
        {
            input.type = PlayerInputTO.Type.Camera;
            input.camera = new PlayerInputCameraTO
            {
                fov = fov,
                x = cam.x,
                y = cam.y,
                tickCount = 1
            };
            World.InputProvider.TrackCamera(input);
            started = true;
            trackingTick = tickNumber;
            this.input = null;
        }
        else
        {
            if (this.input == null)
            {
                startTrackingNextMovement(cam, fov, tickNumber);
            }
            else
            {

                // A movement counts when the squared pan distance is above 2 or the height changes
                // by more than 1.
                float dx = (cam - start).sqrMagnitude;
                float df = Mathf.Abs(fov - startFov);

                if (dx > 2 || df > 1)
                {
                    // A move has to last longer than COMMIT_INTERVAL ticks. Starting at tick 100,
                    // a move seen at tick 105 waits; at tick 111 it commits with tickCount 11.
                    if (tickNumber - trackingTick > COMMIT_INTERVAL)
                    {
                        commitCount++;
                        // Reached the end of our movement so commit the input and start tracking a new one.
                        this.input.type = PlayerInputTO.Type.Camera;
                        this.input.camera = new PlayerInputCameraTO
                        {
                            fov = fov,
                            x = cam.x,
                            y = cam.y,
                            tickCount = tickNumber - trackingTick
                        };
                        // The object filled here is the one given to the input provider when this
                        // movement began. Clearing the field makes the next call start a new
                        // movement.
                        this.input = null;
                    }
                }
                else
                {
                    // While the camera stays near its start, the start tick moves forward, so
                    // tickCount measures only the time since the camera last stood still.
                    this.input.tickNumber = tickNumber;
                    trackingTick = tickNumber;
                }
            }
        }
    }

    void startTrackingNextMovement(Vector2 cam, float fov, uint tickNumber)
    {
        if (commitCount >= MAX_COMMITS)
        {
            return;
        }
        startFov = fov;
        start = cam;
        trackingTick = tickNumber;
        input = new PlayerInputTO();
        input.type = PlayerInputTO.Type.Camera;
        World.InputProvider.TrackCamera(input);
    }
}
