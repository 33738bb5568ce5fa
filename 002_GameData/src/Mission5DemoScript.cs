/*
 * Ends the demo by making the battle return to demo_end.
 */
using UnityEngine;

public class Mission5DemoScript : Script {
    public void CompleteGame() {
        BattleScene.current.script.sceneToReturn = "demo_end";
    }
}
