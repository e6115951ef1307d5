/*
 * Holds the in-game notes and turns a list of found note ids into display text. Note is a
 * serializable record of id, type and rich-text content. NoteManager fills an eleven-entry catalog
 * with ids 1 to 11 when constructed: one STORY note and ten PUZZLE notes. GetAllFound checks each
 * found id against that catalog but outputs the localized "Note/<id>" string, not the stored
 * content.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Note
{
    public enum NoteType
    {
        STORY,
        PUZZLE
    }

    public int id;
    public NoteType noteType;
    /// <summary>
    /// Defaults to an empty string, so a note made with the parameterless constructor never has
    /// null content.
    /// </summary>
    public string content = "";

    public Note() {}
    
    public Note(int id, NoteType noteType, string content)
    {
        this.id = id;
        this.noteType = noteType;
        this.content = content;
    }
}

[System.Serializable]
public class NoteManager
{
    /// <summary>
    /// Fixed catalog built once in the constructor; ids are unique and ascend in list order, though
    /// GetById doesn't rely on that.
    /// </summary>
    private List<Note> notes = new List<Note>();

    public NoteManager()
    {
        Note note = new Note();
        note.id = 1;
        note.noteType = Note.NoteType.STORY;
        // Content opens with a rich-text size and color header naming the place, then a newline
        // and the note body.
        note.content = "<size=18><color=#0875FF>Tombs of the Cruel Wolf</color></size>\nThird day in this damned dungeon and still haven’t found the entrance to the next level. Some of the skeletons are immune to fire damage.";
        notes.Add(note);

        // A fresh Note is created before each entry; reusing the previous object would make every
        // list element point to the same note.
        note = new Note();
        note.id = 2;
        note.noteType = Note.NoteType.PUZZLE;
        note.content = "<size=18><color=#0C9A03>Tombs of the Cruel Wolf</color></size>\nNow I'm sure the last lever to pull is the first one from the left. I hope I can find out the remaining ones soon and then I can take all the treasure!";
        notes.Add(note);

        note = new Note();
        note.id = 3;
        note.noteType = Note.NoteType.PUZZLE;
        note.content = "<size=18><color=#0C9A03>Tombs of the Cruel Wolf Level 2</color></size>\nI heard about a room full of treasure chests. The stranger also told me about some levers. The third one to pull is the third from the left.";
        notes.Add(note);
        
        note = new Note();
        note.id = 4;
        note.noteType = Note.NoteType.PUZZLE;
        note.content = "<size=18><color=#0C9A03>Pits of the Cursed Queen</color></size>\nThe blood is red, the snow is white.";
        notes.Add(note);
        
        note = new Note();
        note.id = 5;
        note.noteType = Note.NoteType.PUZZLE;
        note.content = "<size=18><color=#0C9A03>Tombs of the Cruel Wolf</color></size>\n!... the first one to pull is the second lever...";
        notes.Add(note);
        
        note = new Note();
        note.id = 6;
        note.noteType = Note.NoteType.PUZZLE;
        note.content = "<size=18><color=#0C9A03>The Cursed Labyrinth</color></size>\n!I have no other chance, the trees of memories all have burned down to ashes in that massacre. I am forced to call the engraved writings to mind and try to unriddle the long gone medium's words...  She carved hints about the things what I am searching for. It's so obscure... This one might be rigid yet fragile, and a symbol... a symbol of our greatest treasure which has a tricky nature. It shows again and again how it passes judgement inexorably upon all of us.";
        notes.Add(note);
        
        note = new Note();
        note.id = 7;
        note.noteType = Note.NoteType.PUZZLE;
        note.content = "<size=18><color=#0C9A03>The Cursed Labyrinth</color></size>\n!Something that spring up to nourish their spirit at times, when other beings damp off in the breathless, muggy deepness - and they disappear, when the invader beasts get too close and destroy their secret nets.";
        notes.Add(note);
        
        note = new Note();
        note.id = 8;
        note.noteType = Note.NoteType.PUZZLE;
        note.content = "<size=18><color=#0C9A03>The Cursed Labyrinth</color></size>\n!The Souls are thirsty for their arch-rivals' hushed, numbed hearts - whom they call the monstrous Sons of Orcus. An eye for an eye...";
        notes.Add(note);
        
        note = new Note();
        note.id = 9;
        note.noteType = Note.NoteType.PUZZLE;
        note.content = "<size=18><color=#0C9A03>The Cursed Labyrinth</color></size>\n!They are craving for the gifts of the hollowed heart of Mother Earth. They're amazed by their iridescent glory.";
        notes.Add(note);
        
        note = new Note();
        note.id = 10;
        note.noteType = Note.NoteType.PUZZLE;
        note.content = "<size=18><color=#0C9A03>The Cursed Labyrinth</color></size>\n!Dhorodynne's faded history tells that many doors are closed forever by hidden runes of the souls of ancient heroes, who had protected their failing provinces. What kind of power could defy their rails?";
        notes.Add(note);
        
        note = new Note();
        note.id = 11;
        note.noteType = Note.NoteType.PUZZLE;
        note.content = "<size=18><color=#0C9A03>The Cursed Labyrinth</color></size>\n!I sense the presence of unknown magic all over here... I'm trying to find a way out from these cursed corridors, but the dungeon hardly lets its pilgrims loose. Our scratches are vanished, and we are shadowed by hords of savage ogres. But the worse beings around here those decaying zombies. Whatever they were before, they're sly enough and figure out our moves.";
        notes.Add(note);
    }

    /// <summary>
    /// Linear search that returns the first note with that id, or null when none matches.
    /// </summary>
    public Note GetById(int id)
    {
        return notes.Find(item => item.id == id);
    }

    /// <summary>
    /// Example: foundNotes [3, 99, 1] yields the translation of "Note/3" then of "Note/1", each
    /// followed by a blank line, and 99 is skipped as unknown. Output follows the list order and
    /// repeats duplicated ids. A null list throws when the loop starts.
    /// </summary>
    public string GetAllFound(List<int> foundNotes)
    {
        string returnValue = "";

        foreach (var noteId in foundNotes)
        {
            if (GetById(noteId) != null)
            {
                // The text comes from the localization key, so only the note's presence in the
                // catalog matters here, not its content.
                returnValue += I2.Loc.LocalizationManager.GetTranslation("Note/" + noteId) + "\n\n";
            }
        }

        // Covers both an empty list and a list with no known ids, returning a translated fallback
        // message wrapped in a color tag.
        if (returnValue == "")
        {
            returnValue = "<color=#BABABA>" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/You didn't found any notes yet.") + "</color>";
        }
        
        return returnValue;
    }
}
