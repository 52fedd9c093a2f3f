// The host's part of the fluid example: a GameObject with a Fluid and a cube emitter, N fixed steps of the player loop,
// then the particle count and their mean position and density.
using System;
using System.Globalization;
using BrireTix.Fluvio;
using BrireTix.Fluvio.Emitters;
using BrireTix.Fluvio.ObjectModel;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        int steps = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 200;

        GameObject water = new GameObject("Water");
        Fluid fluid = water.AddComponent<Fluid>();
        FluidCubeEmitter emitter = water.AddComponent<FluidCubeEmitter>();
        emitter.dimensions = new Vector3(2, 2, 2);
        emitter.emission = 10;
        emitter.maxParticles = 200;

        PlayerLoop.Frames(steps); // one frame = one fixed step of 0.02 s

        Vector3 position = Vector3.zero;
        float density = 0;
        foreach (IFluidParticle particle in fluid.particles)
        {
            position += particle.position;
            density += particle.density;
        }
        int count = fluid.particleCount;
        if (count > 0)
        {
            position /= count;
            density /= count;
        }

        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "steps: {0} ({1:0.00} s)", steps, Time.time));
        Console.WriteLine("particles: " + count);
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "mean position: ({0:0.000}, {1:0.000}, {2:0.000})", position.x, position.y, position.z));
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "mean density: {0:0.000}", density));
        return 0;
    }
}
