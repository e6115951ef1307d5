// Stand-in for DunGen's DungeonGenerator: seeds the random stream, reports each status and runs the post-process steps (there are no tile prefabs, so no tiles are built).
using System;
using System.Collections.Generic;
using System.Linq;
using DunGen.Graph;

namespace DunGen
{
    public enum GenerationStatus
    {
        NotStarted,
        PreProcessing,
        TileInjection,
        MainPath,
        Branching,
        BranchPruning,
        InstantiatingTiles,
        PostProcessing,
        Complete,
        Failed
    }

    public enum PostProcessPhase
    {
        BeforeBuiltIn,
        AfterBuiltIn
    }

    public delegate void GenerationStatusDelegate(DungeonGenerator generator, GenerationStatus status);

    public class DungeonGenerator
    {
        private sealed class PostProcessStep
        {
            internal Action<DungeonGenerator> callback;
            internal int priority;
            internal PostProcessPhase phase;
        }

        public int ChosenSeed;
        public bool ShouldRandomizeSeed = true;
        public bool GenerateAsynchronously;
        public float LengthMultiplier = 1f;
        public DungeonFlow DungeonFlow;

        private readonly List<PostProcessStep> postProcessSteps = new List<PostProcessStep>();

        public event GenerationStatusDelegate OnGenerationStatusChanged;

        public Random RandomStream { get; private set; }

        public void RandomizeSeed()
        {
            ChosenSeed = new Random().Next();
        }

        public void RegisterPostProcessStep(Action<DungeonGenerator> postProcessCallback, int priority = 0, PostProcessPhase phase = PostProcessPhase.AfterBuiltIn)
        {
            postProcessSteps.Add(new PostProcessStep { callback = postProcessCallback, priority = priority, phase = phase });
        }

        public void UnregisterPostProcessStep(Action<DungeonGenerator> postProcessCallback)
        {
            postProcessSteps.RemoveAll(s => s.callback == postProcessCallback);
        }

        /// <summary>Runs at once, whether or not GenerateAsynchronously is set. Steps run phase by
        /// phase, lower priority first, in order of registration within a priority.</summary>
        internal void Generate()
        {
            if (ShouldRandomizeSeed)
            {
                RandomizeSeed();
            }
            RandomStream = new Random(ChosenSeed);
            // Each stage status is raised back to back with no generation work between them, and
            // Failed is never raised, unlike DunGen, which builds the layout between stages and
            // reports Failed when it cannot.
            GenerationStatus[] steps =
            {
                GenerationStatus.PreProcessing,
                GenerationStatus.TileInjection,
                GenerationStatus.MainPath,
                GenerationStatus.Branching,
                GenerationStatus.BranchPruning,
                GenerationStatus.InstantiatingTiles,
                GenerationStatus.PostProcessing
            };
            foreach (GenerationStatus status in steps)
            {
                ChangeStatus(status);
            }
            foreach (PostProcessPhase phase in new[] { PostProcessPhase.BeforeBuiltIn, PostProcessPhase.AfterBuiltIn })
            {
                foreach (PostProcessStep step in postProcessSteps.Where(s => s.phase == phase).OrderBy(s => s.priority).ToList())
                {
                    step.callback(this);
                }
            }
            ChangeStatus(GenerationStatus.Complete);
        }

        private void ChangeStatus(GenerationStatus status)
        {
            if (OnGenerationStatusChanged != null)
            {
                OnGenerationStatusChanged(this, status);
            }
        }
    }
}
