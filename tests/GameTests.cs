/*
 * Drives the House and MainMenu scenes through text commands and checks three things: the screen
 * text each command returns, the printed log, and the objects' own fields. Most tests begin with
 * House(), which starts a new game from the menu, skips the intro and waits out its cinematic.
 * Each look or pick-up step is a relative mouse turn toward where an object sits in the scene, so
 * the order of turns matters as much as their size.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests : Play
{
    [Fact]
    public void PauseStopsTimeAndThePlayerAndMainMenuKeepsOneAudioManager()
    {
        House();
        Player player = Player.Controller;
        // Pausing frees the cursor and shows the four-button pause panel.
        string paused = Do("press Pause");
        Assert.Contains("cursor free | paused", paused);
        Assert.Contains("Pause panel: [Continue] [Options] [Main Menu] [Quit]", paused);
        // While paused, mouse input must not turn the player; the yaw is compared to one decimal
        // place.
        Do("mouse 45 0");
        Assert.Equal(0f, player.transform.eulerAngles.y, 1);
        Do("click Options");
        Do("click Video");
        // The Video slider writes straight into the player's mouseSensitivity, even while paused.
        Do("slider Sensitivity 5");
        Assert.Equal(5f, player.mouseSensitivity);
        Assert.Contains("Pause panel: [Continue]", Do("click Return"));
        // A second Pause resumes: the cursor is locked again and time runs at full speed.
        Assert.Contains("cursor locked", Do("press Pause"));
        Assert.Equal(1f, Time.timeScale);

        // With no argument, DisablePause blocks pausing; passing false allows it again.
        PauseMenu.Instance.DisablePause();
        Assert.DoesNotContain("paused", Do("press Pause"));
        PauseMenu.Instance.DisablePause(false);
        // A running cinematic also blocks pausing, independently of the DisablePause flag.
        Find<Cinematic>().PlayCinematic();
        Assert.DoesNotContain("paused", Do("press Pause"));
        // Waiting lets the cinematic end, so the next Pause works again.
        Do("wait 2");

        AudioManager audio = AudioManager.Instance;
        Do("press Pause");
        // Leaving for the main menu restores timeScale to 1 even though the game was paused.
        Assert.StartsWith("== MainMenu | cursor free", Do("click Main Menu"));
        Assert.Equal(1f, Time.timeScale);
        // The AudioManager taken before the scene change is still the only one, so the menu scene
        // adds no second copy.
        Assert.Same(audio, Object.FindObjectsOfType<AudioManager>().Single());
        Do("click About");
        Assert.Contains("(sound: Button)", Log.ToString());
    }

    [Fact]
    public void ANoteOpensWithItsTextAndExitGivesMovementBack()
    {
        // The player starts facing the first note, and the HUD offers to read it.
        Assert.Contains("HUD: \"Read [Left Mouse]\"", House());
        string note = Do("press Fire1");
        Assert.Contains("Note: \"Dinner is in the fridge. Heat it in the microwave.\" [Exit]", note);
        Assert.Contains("cursor free", note);
        // Every Note is disabled while one is open, so no other note can be opened on top of it.
        Assert.All(Object.FindObjectsOfType<Note>(), n => Assert.False(n.enabled));
        Do("mouse 22.5 0");
        Assert.Equal(0f, Player.Controller.transform.eulerAngles.y, 1);

        string closed = Do("click Exit");
        Assert.DoesNotContain("Note:", closed);
        Assert.Contains("cursor locked", closed);
        // Closing the note enables all notes again, and a further 22.5 degree turn reaches the
        // second one.
        Assert.All(Object.FindObjectsOfType<Note>(), n => Assert.True(n.enabled));
        Assert.Contains("looking at Note 2", Do("mouse 22.5 0"));
    }

    [Fact]
    public void TheMonsterHidesOutOfViewWarnsWhenSeenAndAttacksAfterTheStare()
    {
        House();
        Player first = Player.Controller;
        // Spot 1 is nearer but in view.
        Assert.Equal(new Vector3(0f, 0f, -12f), Find<MonsterAI>().transform.position);

        // A 90 degree turn brings the monster into view, which shows a warning straight away.
        string seen = Do("mouse 90 0");
        Assert.Contains("looking at Monster", seen);
        Assert.Contains("Warning:", seen);
        // The attack starts between 1.5 and 2.5 seconds of staring; disablePause turning true
        // marks its start.
        Do("wait 1.5");
        Assert.False(PauseMenu.Instance.disablePause);
        Do("wait 1");
        Assert.True(PauseMenu.Instance.disablePause);
        Assert.Contains("(sound: Jumpscare)", Log.ToString());
        // Six seconds later the screen fades; three more seconds reload the scene with a new
        // Player and log the death message.
        Assert.Contains("fade", Do("wait 6"));
        Do("wait 3");
        Assert.NotSame(first, Player.Controller);
        Assert.Contains("Yuo ar ded.", Log.ToString());
    }

    [Fact]
    public void TheMonsterAttacksWhenAHeldItemHitsItOrOnALongTouch()
    {
        House();
        // Picks up the bottle on the left, then walks up to the monster and turns to face it.
        Do("mouse -22.5 0");
        Do("press Fire1");
        Do("mouse 22.5 0");
        Do("move 0 -1 3.5");
        Do("mouse 90 0");
        // Dropping the held item onto the monster starts an attack within 0.1 seconds.
        Do("press Fire1");
        Do("wait 0.1");
        Assert.True(PauseMenu.Instance.disablePause);

        // A fresh House tests the second trigger: standing against the monster.
        House();
        Do("move 0 -1 3.9");
        // The touch has to last between 1.5 and 2.5 seconds before the attack starts.
        Do("wait 1.5");
        Assert.False(PauseMenu.Instance.disablePause);
        Do("wait 1");
        Assert.True(PauseMenu.Instance.disablePause);

        // The touch goes on during the attack, which starts no other.
        Do("wait 1");
        // Splitting on the sound name gives one more piece than matches, so exactly two jumpscares
        // were played, one for each case.
        Assert.Equal(2, Log.ToString().Split("(sound: Jumpscare)").Length - 1);
    }

    [Fact]
    public void TheMicrowaveCooksWithTheDoorLockedAndTellsOnce()
    {
        House();
        Door door = Find<Door>();
        // Turning 67.5 degrees faces the microwave; Fire1 opens its door.
        Do("mouse 67.5 0");
        Do("press Fire1");
        Assert.True(door.isOpen);
        // Picks up the dinner 45 degrees further on, turns back, and drops it into the open
        // microwave.
        Do("mouse 45 0");
        Do("press Fire1");
        Do("mouse -67.5 0");
        Do("press Fire1");
        Do("wait 0.1");
        // Within 0.1 seconds the door shuts and locks, the light comes on and the loop sound
        // starts.
        Assert.False(door.isOpen);
        Assert.True(door.locked);
        Assert.True(Find<Light>().enabled);
        Assert.Contains("(sound: Microwave (loop))", Log.ToString());

        // A locked door does not open.
        Do("mouse 45 0");
        Do("press Fire1");
        Assert.False(door.isOpen);
        Do("mouse -45 0");
        // Cooking ends between 19.6 and 20.2 seconds after the drop, counting the 0.1 second wait.
        Assert.DoesNotContain("Story:", Do("wait 19.5"));
        string cooked = Do("wait 0.6");
        Assert.Contains("Story: \"Me\"", cooked);
        // When cooking ends, the door unlocks and opens and the light goes off.
        Assert.True(door.isOpen);
        Assert.False(door.locked);
        Assert.False(Find<Light>().enabled);
        Do("wait 3");
        // Once the story line has been read, Continue closes it and no second one follows.
        Assert.DoesNotContain("Story:", Do("click Continue"));
    }

    [Fact]
    public void TheTrashCanTakesTheListedItemsAndTellsOnce()
    {
        House();
        // The bottle is 22.5 degrees to the left; another 22.5 degrees faces the trash can, where
        // Fire1 drops it.
        Assert.Contains("looking at Bottle", Do("mouse -22.5 0"));
        Do("press Fire1");
        Do("mouse -22.5 0");
        Do("press Fire1");
        // The can sits between the bottle and the trash, so it is picked up there and dropped into
        // the trash the same way.
        Assert.Contains("looking at Can", Do("mouse 22.5 0"));
        Do("press Fire1");
        Do("mouse -22.5 0");
        Do("press Fire1");
        Do("wait 0.1");
        // Both listed items are removed from the scene.
        Assert.DoesNotContain(Object.FindObjectsOfType<Item>(), i => i.name == "Bottle" || i.name == "Can");
        Assert.Contains("(sound: Trash)", Log.ToString());
        Do("wait 3");
        Assert.DoesNotContain("Story:", Do("click Continue"));

        // Walking into the can afterwards tells nothing more.
        Do("move 0 1 0.5");
        Assert.DoesNotContain("Story:", Do("wait 0.5"));
    }

    [Fact]
    public void ThePlayerMovesLooksCarriesAndOpensDoors()
    {
        // Only 0.1 seconds after New Game the intro is still on screen, and a move leaves the
        // player at z 0.
        Start("MainMenu");
        Do("click New Game");
        Do("wait 0.1");
        Do("move 0 -1 1");
        Assert.Equal(0f, Player.Controller.transform.position.z, 1);

        House();
        Do("move 0 -1 1");
        // One second walking backwards moves the player from z 0 to z -3, that is 3 units per
        // second.
        Assert.Equal(-3f, Player.Controller.transform.position.z, 1);
        Do("mouse 0 10");
        // Ten units of upward mouse pitch the camera 20 degrees up, which Unity reports as 340
        // because euler angles wrap into 0 to 360.
        Assert.Equal(340f, Player.Controller.playerCamera.transform.eulerAngles.x, 1);
        // Undoes the pitch and walks back to the start so the later turns hit their targets.
        Do("mouse 0 -10");
        Do("move 0 1 1");

        Assert.Contains("HUD: \"Pick up [Left Mouse]\"", Do("mouse 112.5 0"));
        Item dinner = Find<Item>("Dinner");
        Do("press Fire1");
        // A held item is marked wasHold and has a kinematic body and a disabled collider, so
        // physics does not move it.
        Assert.True(dinner.wasHold && dinner.rb.isKinematic && !dinner.GetComponent<Collider>().enabled);
        Do("mouse 22.5 0");
        Do("press Fire1");
        // Dropping the item restores physics and the collider; it comes to rest at (-1.5, 0, 0).
        Assert.False(dinner.rb.isKinematic || !dinner.GetComponent<Collider>().enabled);
        Assert.Equal(new Vector3(-1.5f, 0f, 0f), dinner.transform.position);

        Door door = Find<Door>();
        Do("mouse -67.5 0");
        Do("press Fire1");
        Assert.True(door.isOpen);
        Do("wait 1");
        // The door swings for about a second until it stands at 90 degrees, and the next press
        // closes it.
        Assert.Equal(90f, door.transform.eulerAngles.y, 1);
        Do("press Fire1");
        Assert.False(door.isOpen);
    }
}
