// Stand-in for the NativeShare plugin: Share logs the subject and text in place of the phone's share sheet.
using UnityEngine;

public class NativeShare
{
    private string subject = "";
    private string text = "";

    public NativeShare SetSubject(string subject)
    {
        this.subject = subject ?? "";
        return this;
    }

    public NativeShare SetText(string text)
    {
        this.text = text ?? "";
        return this;
    }

    public void Share()
    {
        Debug.Log("Share: " + subject + "\n" + text);
    }
}
