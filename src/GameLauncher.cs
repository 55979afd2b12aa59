/*
 * Game entry point that sets the resource server URL, runs the base startup, and starts the game
 * loader; LaunchGame then starts the Lua "Main" script.
 */
using SLua;
using Spark;
using UnityEngine;

public class GameLauncher : EmptyMain
{
    protected override void Start()
    {
        // This is assigned before base.Start because Config's URL members are built from it.
        Config.res_url = "https://static.example/test/game/";
        Log.LogGameState("Main.Start,  res_url: " + Config.res_url);

        base.Start();

        MM.game_loader.StartGame();
    }


    public static void LaunchGame()
    {
        SparkLua.AddPackagePath("Game");

        // The first two callbacks do nothing; the third hides the big loading screen.
        SparkLua.Run("Main", (p) =>
        {
        }, () =>
        {
        }, ()=>
        {
            BaseMM.big_loading.HideBigLoading();
        });
    }

}
