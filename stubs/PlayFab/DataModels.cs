// Stand-in for PlayFab.DataModels: the entity-file requests and responses (list, initiate and
// finalize uploads) the game makes.
using System;
using System.Collections.Generic;

namespace PlayFab.DataModels
{
	public class EntityKey
	{
		public string Id;
		public string Type;
	}

	public class GetFilesRequest
	{
		public EntityKey Entity;
	}

	public class GetFilesResponse
	{
		public EntityKey Entity;
		public Dictionary<string, GetFileMetadata> Metadata;
		public int ProfileVersion;
	}

	public class GetFileMetadata
	{
		public string DownloadUrl;
		public string FileName;
		public DateTime LastModified;
		public int Size;
	}

	public class InitiateFileUploadsRequest
	{
		public EntityKey Entity;
		public List<string> FileNames;
		public int? ProfileVersion;
	}

	public class InitiateFileUploadsResponse
	{
		public EntityKey Entity;
		public int ProfileVersion;
		public List<InitiateFileUploadMetadata> UploadDetails;
	}

	public class InitiateFileUploadMetadata
	{
		public string FileName;
		public string UploadUrl;
	}

	public class FinalizeFileUploadsRequest
	{
		public EntityKey Entity;
		public List<string> FileNames;
		public int ProfileVersion;
	}

	public class FinalizeFileUploadsResponse
	{
		public EntityKey Entity;
		public Dictionary<string, GetFileMetadata> Metadata;
		public int ProfileVersion;
	}
}
