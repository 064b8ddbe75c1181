/*
 * Holds the metadata for one software update: its ID, name, version, release date, server file
 * name, size and download address, plus lists of description lines, features, enhancements, bug
 * fixes, dependencies and replaced items. Every member is a plain get/set property over a private
 * field, and the class is marked serializable.
 */
using System;
using System.Collections.Generic;

namespace ValviVik.CribMaster.Util
{
  /// <summary>
  /// Serialization covers every private field, so any field added later must also have a
  /// serializable type.
  /// </summary>
  [Serializable()]
  public class SoftwareUpdateInfo
  {
    public SoftwareUpdateInfo()
    {
    }
    
    /// <summary>
    /// UpdateID and Name start as empty strings, while Version and ServerFileName start as null.
    /// </summary>
    private string _updateID = string.Empty;
    public string UpdateID
    {
      get { return _updateID; }
      set { _updateID = value; }
    }

    private string _name = string.Empty;
    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }

    private string _version;
    public string Version
    {
      get { return _version; }
      set { _version = value; }
    }

    private DateTime _releaseDate;
    public DateTime ReleaseDate {
      get { return _releaseDate; }
      set { _releaseDate = value; }
    }

    private string _serverFileName;
    public string ServerFileName
    {
      get { return _serverFileName; }
      set { _serverFileName = value; }
    }

    /// <summary>
    /// An int holds at most 2,147,483,647, so a size above about 2 GiB cannot be stored here.
    /// </summary>
    private int _fileSize;
    public int FileSize
    {
      get { return _fileSize; }
      set { _fileSize = value; }
    }

    private Uri _downloadURL;
    public Uri DownloadURL
    {
      get { return _downloadURL; }
      set { _downloadURL = value; }
    }

    /// <summary>
    /// Each list starts empty rather than null, but the setter accepts any value, including null.
    /// The getter returns the stored list itself, so a caller that adds lines changes this object.
    /// </summary>
    private List<string> _description = new List<string>();
    public List<string> Description
    {
      get { return _description; }
      set { _description = value; }
    }

    private List<string> _features = new List<string>();
    public List<string> Features
    {
      get { return _features; }
      set { _features = value; }
    }

    private List<string> _enhancements = new List<string>();
    public List<string> Enhancements
    {
      get { return _enhancements; }
      set { _enhancements = value; }
    }

    private List<string> _bugFixes = new List<string>();
    public List<string> BugFixes
    {
      get { return _bugFixes; }
      set { _bugFixes = value; }
    }

    private List<string> _dependsOn = new List<string>();
    public List<string> DependsOn
    {
      get { return _dependsOn; }
      set { _dependsOn = value; }
    }
    
    private List<string> _replaces = new List<string>();
    public List<string> Replaces
    {
      get { return _replaces; }
      set { _replaces = value; }
    }
  }
}
