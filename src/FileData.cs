/*
 * Holds one file's path, existence flag, container ID and bytes, plus a list of callbacks that
 * take the FileData; the constructor adds onComplete to that list only when it is not null.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;



public class FileData
{
	public FileData(string path, Action<FileData> onComplete)
	{
		Path = path;
		OnCompleteActions = new List<Action<FileData>>();

		if (onComplete != null)
			OnCompleteActions.Add(onComplete);
	}
	public bool Exists {get;set;}
	public string Path {get;set;}
	public string ContainerID {get;set;}
	public byte[] Data {get;set;}

	public List<Action<FileData>> OnCompleteActions {get; private set;}
}
