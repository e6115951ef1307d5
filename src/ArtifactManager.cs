/*
 * Keeps a fixed catalogue of twelve artifacts with ids 1 to 12, plus the list of ids the player
 * has found. Lookups go through GetArtifactById. Descriptions come from localization keys and are
 * shown only for found ids.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;



public class ArtifactManager
{

    /// <summary>
    /// Filled once in the constructor; no method of this class changes it afterwards.
    /// </summary>
    List<Artifact> artifacts = new List<Artifact>();

    /// <summary>
    /// Ids are appended in the order they are found, and AddArtifactToFound skips ids already
    /// present.
    /// </summary>
    public List<int> foundArtifacts = new List<int>();

    /// <summary>
    /// The name and description strings set here are not what GetArtifactDescription returns,
    /// because that method reads translations instead.
    /// </summary>
    public ArtifactManager()
    {


        Artifact artifact1 = new Artifact();
        artifact1.id = 1;
        artifact1.name = "The First artifact";
        artifact1.description = "We got the first artifact from the blacksmith. ( bonus: +15% to luck)";
        this.artifacts.Add(artifact1);

        Artifact artifact2 = new Artifact();
        artifact2.id = 2;
        artifact2.name = "The Second artifact";
        artifact2.description = "Second artifact";
        this.artifacts.Add(artifact2);

        Artifact artifact3 = new Artifact();
        artifact3.id = 3;
        artifact3.name = "The third artifact";
        artifact3.description = "third artifact";
        this.artifacts.Add(artifact3);

        Artifact artifact4 = new Artifact();
        artifact4.id = 4;
        artifact4.name = "The fourth artifact";
        artifact4.description = "fourth artifact";
        this.artifacts.Add(artifact4);

        Artifact artifact5 = new Artifact();
        artifact5.id = 5;
        artifact5.name = "The fifth artifact";
        artifact5.description = "fifth artifact";
        this.artifacts.Add(artifact5);


        Artifact artifact6 = new Artifact();
        artifact6.id = 6;
        artifact6.name = "The sixth artifact";
        artifact6.description = "sixth artifact";
        this.artifacts.Add(artifact6);

        Artifact artifact7 = new Artifact();
        artifact7.id = 7;
        artifact7.name = "The seventh artifact";
        artifact7.description = "seventh artifact";
        this.artifacts.Add(artifact7);

        Artifact artifact8 = new Artifact();
        artifact8.id = 8;
        artifact8.name = "The eighth artifact";
        artifact8.description = "eighth artifact";
        this.artifacts.Add(artifact8);

        Artifact artifact9 = new Artifact();
        artifact9.id = 9;
        artifact9.name = "The ninth artifact";
        artifact9.description = "ninth artifact";
        this.artifacts.Add(artifact9);

        Artifact artifact10 = new Artifact();
        artifact10.id = 10;
        artifact10.name = "The tenth artifact";
        artifact10.description = "tenth artifact";
        this.artifacts.Add(artifact10);

        Artifact artifact11 = new Artifact();
        artifact11.id = 11;
        artifact11.name = "The eleventh artifact";
        artifact11.description = "eleventh artifact";
        this.artifacts.Add(artifact11);

        Artifact artifact12 = new Artifact();
        artifact12.id = 12;
        artifact12.name = "The twelfth artifact";
        artifact12.description = "twelfth artifact";
        this.artifacts.Add(artifact12);

    }
    /// <summary>
    /// List.Find returns null when no artifact has the id, for example id 0 or 13.
    /// </summary>
    public Artifact GetArtifactById(int id)
    {
        return this.artifacts.Find(artifact => artifact.id == id);

    }

    /// <summary>
    /// Builds the result from foundArtifacts in stored order; an id with no catalogue entry adds a
    /// null element.
    /// </summary>
    public List<Artifact> GetFoundArtifacts(List<int> artifactIds)
    {
        List<Artifact> foundArtifacts = new List<Artifact>();
        foreach (int artifactId in this.foundArtifacts)
        {
            foundArtifacts.Add(this.GetArtifactById(artifactId));
        }

        return foundArtifacts;
    }

    /// <summary>
    /// The key is built from the id, so id 3 looks up Artifact/3Desc. Every unfound id shares the
    /// Artifact/Not found yet entry.
    /// </summary>
    public string GetArtifactDescription(int id)
    {
        if(this.IsArtifactFound(id))
        {
            return LocalizationManager.GetTranslation("Artifact/" + id + "Desc");
        }
        
        return LocalizationManager.GetTranslation("Artifact/Not found yet");
    }

    public bool IsArtifactFound(int id)
    {
        if (this.foundArtifacts.Contains(id)) return true;

        return false;
    }

    /// <summary>
    /// Adding an id twice leaves the list unchanged.
    /// </summary>
    public void AddArtifactToFound(int id)
    {
        if (!this.foundArtifacts.Contains(id))
        {
            this.foundArtifacts.Add(id);
        }
    }



}
