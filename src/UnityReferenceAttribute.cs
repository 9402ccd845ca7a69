/*
 * A PropertyAttribute holding a config handle name and a table name, both passed to its
 * constructor, which editor property drawers can read.
 */
using UnityEngine;

public class UnityReferenceAttribute : PropertyAttribute
{
  public string configHandle;
  public string tableName;

  public UnityReferenceAttribute(string configHandle, string tableName)
  {
    this.configHandle = configHandle;
    this.tableName = tableName;
  }
}
