/*
 * Checks the level scripts. A background layer follows the camera by its parallax factor. Enemy
 * counters refresh on an interval. A door opens when few enough enemies remain. The enemy manager
 * opens its door when the last enemy dies. The credits load the main menu on a button press.
 * Enemies here are plain objects tagged "Enemy", so counting them depends only on the tag.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests : SceneTest
{
    [Fact]
    public void BackgroundLayerFollowsTheCameraByItsParallaxFactor()
    {
        GameObject layer = Make("Layer");
        layer.transform.position = new Vector3(2f, 3f, 1f);
        BachgroundController background = layer.AddComponent<BachgroundController>();
        background.cam = Make("Camera", 10f);
        background.parallaxEffect = 0.5f;
        Run(1);
        // The layer moves by half the camera's x of 10: 2 plus 5 gives 7, and y and z stay as they
        // were.
        Assert.Equal(7f, layer.transform.position.x);
        Assert.Equal(3f, layer.transform.position.y);
        Assert.Equal(1f, layer.transform.position.z);
    }

    [Fact]
    public void CounterShowsTheEnemiesEachIntervalAndGoesAwayAtZeroWhenSetTo()
    {
        GameObject first = Make("Enemy 1", tag: "Enemy"), second = Make("Enemy 2", tag: "Enemy");
        GameObject tmpCounter = Make("TMP Counter");
        TextMeshProUGUI tmp = tmpCounter.AddComponent<TextMeshProUGUI>();
        Engine.Set(tmpCounter.AddComponent<CountEnemies>(), "enemyCountTMP", tmp);
        GameObject textCounter = Make("Text Counter");
        Text text = textCounter.AddComponent<Text>();
        CountEnemies legacy = textCounter.AddComponent<CountEnemies>();
        Engine.Set(legacy, "enemyCountText", text);
        // The second counter keeps its object at zero enemies; the first has no such setting and
        // is removed.
        Engine.Set(legacy, "destroyOnNoEnemies", false);
        Run(1);
        Assert.Equal("2", tmp.text);
        Assert.Equal("2", text.text);

        Object.Destroy(first);
        // Five frames after the destroy, the count has not refreshed, so it changes only at its
        // interval, between 6 and 17 frames here.
        Run(5);
        Assert.Equal("2", tmp.text);
        Run(12);
        Assert.Equal("1", tmp.text);
        Object.Destroy(second);
        Run(20);
        Assert.False(InScene(tmpCounter));
        Assert.True(InScene(textCounter));
        Assert.Equal("0", text.text);
    }

    [Fact]
    public void DoorStaysWhileMoreEnemiesThanItsThresholdRemain()
    {
        GameObject first = Make("Enemy 1", tag: "Enemy");
        Make("Enemy 2", tag: "Enemy");
        GameObject door = Make("Door");
        // The door opens once the enemies left are at most 1.
        Engine.Set(door.AddComponent<DestroyDoorWhenNoEnemies>(), "numEnemiesLefttoOpenDoor", 1);
        Run(40);
        Assert.True(InScene(door));
        Object.Destroy(first);
        // Destroying one of the two enemies brings the count to the threshold, and within 40
        // frames the door is gone.
        Run(40);
        Assert.False(InScene(door));
    }

    [Fact]
    public void EnemyManagerOpensItsDoorWhenTheLastEnemyDies()
    {
        GameObject doorBlock = Make("Door Block");
        Make("Enemy Manager").AddComponent<EnemyManager>().doorBlock = doorBlock;
        GameObject first = Make("Enemy 1", tag: "Enemy"), second = Make("Enemy 2", tag: "Enemy");
        first.AddComponent<SpriteRenderer>();
        second.AddComponent<SpriteRenderer>();
        EnemyHealth firstHealth = first.AddComponent<EnemyHealth>(), secondHealth = second.AddComponent<EnemyHealth>();
        Run(1);
        firstHealth.Damage(5f);
        // The dead enemy is removed, but the door stays while the second lives.
        Run(200);
        Assert.False(InScene(first));
        Assert.True(doorBlock.activeSelf);
        secondHealth.Damage(5f);
        // No frame runs between this kill and the check, so the death itself hides the door rather
        // than a later poll.
        Assert.False(doorBlock.activeSelf);
    }

    [Fact]
    public void CreditsGoBackToTheMainMenuOnTheFirstJoystickButton()
    {
        Make("Credits").AddComponent<CreditsScreen>();
        // Time is frozen first so the test shows input still being read at timeScale 0, and
        // loading resetting it to 1.
        Time.timeScale = 0f;
        Run(1);
        Assert.Equal("", SceneManager.GetActiveScene().name);
        Engine.Press("JoystickButton0");
        Run(1);
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, Logged("scene Main Menu loaded"));
    }
}
