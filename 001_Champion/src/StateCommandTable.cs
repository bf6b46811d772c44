/*
 * Answers whether a command is allowed in a named state. Each StateCommandSet copies its
 * serialized command array into a hash set, and StateCommandTable keys the sets by their names.
 * StateCommandTable.Init must run before Contains, because the dictionary stays null until then; a
 * second Init returns early and rebuilds nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class StateCommandSet
{
    public string _Name;
    public CommandID[] _Commands;

    protected HashSet<CommandID> commands = new HashSet<CommandID>();

    public string name
    {
        get
        {
            return _Name;
        }
    }

    public bool this[CommandID id]
    {
        get { return commands.Contains(id); }
    }

    public void Init()
    {
        foreach (CommandID id in _Commands)
        {
            commands.Add(id);
        }
    }
}

[Serializable]
public class StateCommandTable
{
    public string _Name;
    public string _Desc;
    public StateCommandSet[] _tables;

    protected Dictionary<string, StateCommandSet> stateCommands;

    protected StateCommandSet this[string stateName]
    {
        get
        {
            StateCommandSet set = null;
            // An unknown state name leaves set null, and Contains then reports false.
            stateCommands.TryGetValue(stateName, out set);
            return set;
        }
    }

    public void Init()
    {
        if (stateCommands != null)
            return;

        stateCommands = new Dictionary<string, StateCommandSet>();

        foreach (StateCommandSet set in _tables)
        {
            set.Init();
            // Dictionary.Add throws on a repeated key, so every set in _tables needs a distinct
            // name.
            stateCommands.Add( set.name, set );
        }
    }

    public bool Contains(string stateName, CommandID command)
    {
        StateCommandSet set = this[stateName];
        if( set == null )
            return false;

        return set[command];
    }
}
