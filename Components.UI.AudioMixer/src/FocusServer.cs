/*
 * Receives XML messages on a fixed mailbox and keeps ActiveInputs in step with a comma-separated
 * list of inputs sent under the trigger name. The trigger name is matched without regard to case,
 * and any other name, or a missing one, is ignored. On a match, inputs missing from the new list
 * are removed and new ones are appended. Unchanged entries keep their position, so observers see
 * only the differences.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FrameWork.Communication3.CLR;
using System.Xml.Linq;

namespace Components.UI.AudioMixer
{
  public class FocusServer : CommunicationsServerInterface
  {
    private const string Mailbox = @"UI|Audiomixer.FocusServer:server";
    Server _server;
    public FocusServer()
    {
      _server = new Server(Mailbox, this, true);
    }

    public ObservableCollection<int> ActiveInputs
    {
      get { return _activeInputs; }
    }


    public override void ProcessXml(Xml p_msg)
    {
      var root = XElement.Parse(p_msg.GetDataString());
      var name = (string)root.Attribute("name");
      if(string.IsNullOrEmpty(name))
      {
        return;
      }

      var value = (string)root.Attribute("value");
      if (name.Equals(TriggerName, StringComparison.OrdinalIgnoreCase))
      {
        // Removal works on a snapshot, because changing the collection while enumerating it
        // directly would throw.
        var arr = ActiveInputs.ToArray();
        // The sequence is lazy, so the string is split again for every Contains check below.
        var values =  InputsFromString(value);
        foreach (int oldInput in arr)
        {
          if(!values.Contains(oldInput))
          {
            ActiveInputs.Remove(oldInput);
          }
        }

        foreach (int newInput in values)
        {
          if (!ActiveInputs.Contains(newInput))
          {
            ActiveInputs.Add(newInput);
          }
        }
      }
    }

    /// <summary>
    /// Skips tokens that don't parse as integers: "3, x,5" yields 3 and 5, because TryParse accepts
    /// surrounding spaces. A duplicate such as "2,2" yields 2 twice, but the Contains check adds it
    /// only once.
    /// </summary>
    private IEnumerable<int> InputsFromString(string value)
    {
      foreach (var s in value.Split(','))
      {
        var val = -1;
        if(int.TryParse(s, out val))
        {
          yield return val;
        }
      }
    }

    private string TriggerName
    {
      get
      {
        // _isFiltered is private and set only by its initializer, so the name in use is always
        // "audio_focus_filtered".
        return _isFiltered ? "audio_focus_filtered" : "audio_focus";
      }
    }
    private bool _isFiltered = true;
    private ObservableCollection<int> _activeInputs = new ObservableCollection<int>();
  }
}
