/*
 * Wraps a Resources asset path and loads it lazily when resource is first read. Unload releases
 * it, and a later read reloads it.
 */
using System;
using UnityEngine;


public class DynamicResource
{
	private UnityEngine.Object m_resource;
	private string m_path = string.Empty;

	public DynamicResource()
	{
	}

	public DynamicResource(UnityEngine.Object res, string aPath)
	{
		m_resource = res;
		m_path = aPath;
	}


	public string path
	{
		get
		{
			return m_path;
		}
		set
		{
			m_path = value;
		}
	}


	public UnityEngine.Object resource
	{
		get
		{
			// Unity's null check also treats a destroyed or unloaded object as null, which
			// triggers a reload.
			if(m_resource == null)
			{
				Load();
			}

			return m_resource;
		}
	}
	private void Load()
	{
		m_resource = Resources.Load(m_path);
	}
	public void Unload()
	{
		UnityEngine.Resources.UnloadAsset(m_resource);
		m_resource = null;
	}
}
