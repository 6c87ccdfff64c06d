// The example: builds the race scene from the game's scripts on the UnityEngine stand-in, plays the
// game's input and events from standard input, one command a line, and prints what the scripts did.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Invariant culture makes float.TryParse accept "0.5" with a dot, and makes the F2 and F1 formats
// print dots, whatever the machine's locale.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
// The usage text, printed for an empty line and for any line that execute rejects.
const string commands = "commands: left, right, focus N, select, start, end, pause, smoothpause, resume, turbo, combo N, ramp, hit, backhit N, spawn, opponent MIN MAX ODDS, wait S, quit";

// Objects are built inactive, so that their inspector values are set before Awake and OnEnable.
var scene = new List<GameObject>();
GameObject inactive(string name, float x = 0f, float z = 0f)
{
    var go = new GameObject(name);
    go.SetActive(false);
    // Every object is collected so that all of them can be activated together once every inspector
    // value below is in place.
    scene.Add(go);
    go.transform.position = new Vector3(x, 0f, z);
    return go;
}

var config = inactive("CoreConfig").AddComponent<CoreConfig>();
// An "air" first argument picks the air environment; any other argument, or none, gives land.
config.gameEnvironment = args.FirstOrDefault() == "air" ? GameEnvironment.Air : GameEnvironment.Land;
// Two selectable models, 6 units apart and 50 units behind the player's start at z 0; "focus N"
// indexes this array, so N is 0 or 1.
config.players = new[] { new PlayerConfig { playerSelection = inactive("Model 0", -3f, -50f) }, new PlayerConfig { playerSelection = inactive("Model 1", 3f, -50f) } };

var raceCamera = inactive("Race camera").AddComponent<Camera>();
var follow = raceCamera.gameObject.AddComponent<CameraFollow>();
follow.distToPlayerIni = 12f;
follow.distToPlayerDefault = 6f;
follow.distToPlayerSpeedUp = 9f;
follow.heightToPlayerDefault = 3f;
follow.heightToPlayerSpeedUpLand = 4f;
follow.heightToPlayerSpeedUpAir = 6f;
follow.fovDefault = 60f;
follow.fovSpeedUpLand = 70f;
follow.fovSpeedUpAir = 80f;
follow.rotationDefault = 10f;
follow.rotationSpeedUpLand = 15f;
follow.rotationSpeedUpAir = 20f;
follow.shakeHitMaxDisplacement = 0.3f;
follow.shakeHitSpeed = 0.1f;
follow.shakeHitDuration = 0.5f;
follow.shakeTurboMaxDisplacement = 0.1f;
follow.shakeTurboSpeed = 0.05f;

var selectionCamera = inactive("Selection camera").AddComponent<Camera>();
var selection = selectionCamera.gameObject.AddComponent<CameraSelection>();
selection.iniPosFromPlayerLand = new Vector3(0f, 5f, -15f);
selection.posFromPlayerLand = new Vector3(0f, 2f, -5f);
selection.rotationLand = new Vector3(10f, 0f, 0f);
selection.iniPosFromPlayerAir = new Vector3(0f, 10f, -20f);
selection.posFromPlayerAir = new Vector3(0f, 4f, -6f);
selection.rotationAir = new Vector3(20f, 0f, 0f);

inactive("LaneManager").AddComponent<LaneManager>();
inactive("GameplayManager").AddComponent<GameplayManager>();

// Each racer gets a Rigidbody, put in its rb field before activation, and a BoxCollider; new() is
// needed because AddComponent requires it.
T racer<T>(string name, float x, float z) where T : Racer, new()
{
    var go = inactive(name, x, z);
    var racer = go.AddComponent<T>();
    racer.rb = go.AddComponent<Rigidbody>();
    go.AddComponent<BoxCollider>();
    return racer;
}

var player = racer<Player>("Player", 0f, 0f);
var opponents = new[] { racer<Opponent>("Opponent 0", -3.5f, 10f), racer<Opponent>("Opponent 1", 3.5f, 20f) };
// Opponent 0 uses legacy Animation and opponent 1 uses Mecanim, so both animation scripts run; the
// legacy clips are named Run and Hit and the Mecanim states run and hit, and status reads them by
// these names.
var legacy = opponents[0].gameObject.AddComponent<Animation>();
legacy.AddClip(new AnimationClip { length = 1f }, "Run");
legacy.AddClip(new AnimationClip { length = 0.6f }, "Hit");
opponents[0].gameObject.AddComponent<OpponentLegacyAnimation>().anim = legacy;
var mecanim = opponents[1].gameObject.AddComponent<Animator>();
mecanim.stateLengths["run"] = 1f;
mecanim.stateLengths["hit"] = 0.6f;
opponents[1].gameObject.AddComponent<OpponentMecanimAnimation>().anim = mecanim;

var track = inactive("Track").AddComponent<Renderer>();
track.gameObject.AddComponent<TrackAnimator>();
var flicker = inactive("Flicker").AddComponent<Flicker>();
flicker.transform.localScale = new Vector3(10f, 5f, 1f);
// status reads _Rotation from this material, so it has to exist before any command is run.
RenderSettings.skybox = new Material();
inactive("Skybox").AddComponent<SkyboxRotator>();

// Awake and OnEnable run here in creation order, CoreConfig first; Start waits for the first frame
// that a command runs.
scene.ForEach(go => go.SetActive(true));
// The scene opens as it would after loading, with model 0 focused, before any command arrives.
EventManager.OnLoadingEnded();
EventManager.OnFocusPlayer(0);

var lanes = new[] { Lane.Left, Lane.MiddleLeft, Lane.Middle, Lane.MiddleRight, Lane.Right };
var laneNames = new[] { "Left", "MiddleLeft", "Middle", "MiddleRight", "Right" };
// Gives the name at the same index as the lane has in lanes.
string lane(Lane l) => laneNames[Array.IndexOf(lanes, l)];
// True only for a whole number in [0, count): with two players "focus 1" passes, while "focus
// 1.5", "focus -1" and "focus 2" fail and print the usage.
bool index(float n, int count) => n >= 0 && n < count && n == (int)n;

// Raises the command's event, then runs its frames; false, and nothing done, when it is unknown or malformed.
bool execute(string[] words)
{
    // One float per word after the command; a single word that is not a number, as in "wait x",
    // rejects the line before any event is raised.
    var n = new float[words.Length - 1];
    for (int i = 0; i < n.Length; i++)
        if (!float.TryParse(words[i + 1], out n[i]))
            return false;
    // Every accepted command except wait runs exactly one frame after its event.
    int frames = 1;
    // Matching on the name and the argument count together means "left 1" or a bare "focus" falls
    // to default.
    switch ((words[0], n.Length))
    {
        case ("left", 0): EventManager.OnPlayerInputKey(InputAction.Left); break;
        case ("right", 0): EventManager.OnPlayerInputKey(InputAction.Right); break;
        case ("focus", 1) when index(n[0], config.players.Length): EventManager.OnFocusPlayer((int)n[0]); break;
        case ("select", 0): EventManager.OnSelectToPlay(); break;
        case ("start", 0): EventManager.OnStartRace(); break;
        case ("end", 0): EventManager.OnEndRace(); break;
        case ("pause", 0): EventManager.OnPause(false); break;
        case ("smoothpause", 0): EventManager.OnPause(true); break;
        case ("resume", 0): EventManager.OnResume(); break;
        case ("turbo", 0): EventManager.OnEnableTurbo(); break;
        // combo raises no event; it writes GameplayData.ComboAmount directly.
        case ("combo", 1) when index(n[0], int.MaxValue): GameplayData.ComboAmount = (int)n[0]; break;
        case ("ramp", 0): EventManager.OnJumpRamp(); break;
        case ("hit", 0): EventManager.OnCameraShake(); break;
        case ("backhit", 1) when index(n[0], opponents.Length): EventManager.OnOpponentHit(opponents[(int)n[0]].transform, true); break;
        // The spawn lane is printed on its own line, ahead of the status line.
        case ("spawn", 0): Console.WriteLine("spawn lane: " + lane(EventManager.OnSpawnFreeObj().LaneIni)); break;
        // ODDS must be a whole number from 0 to 1000; MIN and MAX are passed as given.
        case ("opponent", 3) when index(n[2], 1001): EventManager.OnInitializeOpponent(n[0], n[1], (int)n[2]); break;
        // Seconds become fixed steps: "wait 1" is 1 / 0.02 = 50 frames, "wait 0.01" rounds 0.5 to
        // even and so gives 0, and "wait 0" runs no frame and prints only the status.
        case ("wait", 1) when n[0] >= 0: frames = (int)Math.Round(n[0] / Time.fixedDeltaTime); break;
        default: return false;
    }
    // The frames run after the event, so the status line shows the event's effect.
    Engine.Run(frames);
    return true;
}

string status()
{
    // One line per command: race time, then the player's lane and position, then each opponent,
    // the cameras and the effects.
    var line = $"t {GameplayData.RaceTime:F2} | player {lane(player.CurrentLane)} x {player.transform.position.x:F2} z {player.transform.position.z:F2}";
    // Hit while the Hit clip plays, otherwise Run, followed by that clip's own speed.
    string legacyAnim = legacy.IsPlaying("Hit") ? "Hit" : "Run";
    line += $" | opponent 0 {lane(opponents[0].CurrentLane)} x {opponents[0].transform.position.x:F2} {legacyAnim} {legacy[legacyAnim].speed:F1}";
    // The Mecanim opponent is shown by its hit bool, and its speed is the Animator's own.
    line += $" | opponent 1 {lane(opponents[1].CurrentLane)} x {opponents[1].transform.position.x:F2} {(mecanim.GetBool("hit") ? "Hit" : "Run")} {mecanim.speed:F1}";
    line += $" | camera {raceCamera.transform.position} pitch {raceCamera.transform.rotation.eulerAngles.x:F1} fov {raceCamera.fieldOfView:F1}";
    line += $" | selection {selectionCamera.transform.position}";
    return line + $" | track {track.material.GetTextureOffset("_MainTex").x:F2} sky {RenderSettings.skybox.GetFloat("_Rotation"):F1} flicker {flicker.transform.localScale}";
}

string command;
while ((command = Console.ReadLine()) != null)
{
    // RemoveEmptyEntries lets words be separated by several spaces; a blank line gives no words
    // and prints the usage.
    var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Only a line that holds nothing but quit ends the loop; "quit now" is an unknown command and
    // prints the usage.
    if (words.SequenceEqual(new[] { "quit" }))
        break;
    Console.WriteLine(words.Length > 0 && execute(words) ? status() : commands);
}
