using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in's state is global, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The jobs of the game, played on the example's scene through the stand-in's frames.
public class JobTests
{
    public JobTests()
    {
        Host.Register("CurrentGameScene", Program.BuildScene);
        Host.Load("CurrentGameScene");
        Host.Frame();
    }

    static T Find<T>() => Host.objects.Select(o => o.GetComponent<T>()).First(c => c != null);
    static GameObject Named(string name) => Host.objects.FirstOrDefault(o => o.name == name);
    static SquareController[] Squares => Host.objects.Select(o => o.GetComponent<SquareController>()).Where(s => s != null).ToArray();

    [Fact]
    public void PuzzleMakerBuildsTheGridAndShowsThePlayerTwoSecondsIntoTheGame()
    {
        Assert.Equal(225, Squares.Length);
        foreach (var square in Squares)
        {
            Assert.Equal(square.SquareIDX + 1, square.transform.position.x);
            Assert.Equal(square.SquareIDY + 1, square.transform.position.y);
            Assert.Same(Find<PlayerCubeController>(), square.playercube);
        }
        Assert.Equal(225, Squares.Select(s => (s.transform.position.x, s.transform.position.y)).Distinct().Count());
        Host.Run(3); // the menu's frozen time: the wait has not begun
        Assert.False(Named("PlayerCube").activeSelf);
        Find<MenuControllerScript>().timeChosen(2);
        Host.Run(1.9);
        Assert.False(Named("PlayerCube").activeSelf);
        Host.Run(0.2);
        Assert.True(Named("PlayerCube").activeSelf);
    }
}
