using System;
using UnityEngine;

/// <summary>
/// The start: does the engine's part for level "First". It builds the level, runs the frame loop in
/// real time, reads the arrow keys, Tab and Escape, and prints a line a step.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Engine.RegisterLevel("First", FirstLevel.Build);
        Engine.LoadLevel("First");
        Console.WriteLine("Level First: arrows steer while the player is in the movement box, Tab saves the colour assignments, Escape quits.");
        StepClock stepClock = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
        LevelStateManager levelState = GameObject.FindGameObjectWithTag("LevelStateManager").GetComponent<LevelStateManager>();
        int shownStep = 0;
        while (!Input.GetKeyDown(KeyCode.Escape))
        {
            Engine.Frame();
            if (stepClock.steps != shownStep)
            {
                shownStep = stepClock.steps;
                Console.WriteLine(StepLine(shownStep, levelState));
            }
            bool trackOver = stepClock.steps >= stepClock.scheduledStepTimes.Count;
            if (trackOver && (levelState.currentState != "end" || levelState.EndSubState == "done")) break;
        }
        Console.WriteLine("Level First is over.");
    }

    /// <summary>The step number, the player's position and target cell, the last action and what changed.</summary>
    static string StepLine(int step, LevelStateManager levelState)
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        ContinuosMovementPlayer movement = player.GetComponent<ContinuosMovementPlayer>();
        string lastAction = movement.actions.Count > 0 ? movement.actions[movement.actions.Count - 1] : "-";
        int particles = 0, lines = 0, shownLines = 0;
        foreach (string name in new[] { "Kick Emitter", "End", "Shots Master Parent" })
            foreach (ParticleSystem ps in GameObject.Find(name).GetComponentsInChildren<ParticleSystem>()) particles += ps.particleCount;
        foreach (LineRenderer lr in GameObject.FindGameObjectWithTag("BasicCubeDisplay").GetComponentsInChildren<LineRenderer>())
        {
            lines++;
            if (lr.enabled) shownLines++;
        }
        int shots = GameObject.Find("Shots Master Parent").transform.childCount;
        string end = levelState.currentState == "end" ? "  end: " + levelState.EndSubState : string.Empty;
        return $"step {step,3}  player {player.transform.position}  target {movement.TargetGridPos}  {lastAction,-4}  shots {shots}  particles {particles}  lines {shownLines}/{lines}{end}";
    }
}
