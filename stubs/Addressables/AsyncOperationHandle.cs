// Stand-in for UnityEngine.ResourceManagement.AsyncOperations: a handle to a load that the Addressables
// stand-in completes at once; Completed callbacks added after completion run at once; a released
// handle is no longer valid and raises Destroyed.
using System;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
	public enum AsyncOperationStatus
	{
		None,
		Succeeded,
		Failed
	}

	internal sealed class LoadOperation<TObject>
	{
		public TObject Result;
		public AsyncOperationStatus Status;
		public Exception OperationException;
		public bool Released;
		public Action<AsyncOperationHandle<TObject>> Destroyed;
	}

	public struct AsyncOperationHandle<TObject>
	{
		private readonly LoadOperation<TObject> _operation;

		internal AsyncOperationHandle(TObject result, Exception exception)
			=> _operation = new LoadOperation<TObject>
			{
				Result = result,
				OperationException = exception,
				Status = exception == null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed
			};

		private LoadOperation<TObject> Operation
			=> IsValid() ? _operation : throw new Exception("Attempting to use an invalid operation handle");

		public bool IsValid() => _operation != null && !_operation.Released;
		public bool IsDone => Operation.Status != AsyncOperationStatus.None;
		public TObject Result => Operation.Result;
		public AsyncOperationStatus Status => Operation.Status;
		public Exception OperationException => Operation.OperationException;

		/// <summary>The load, already finished: its result, or the default value when it failed.</summary>
		public System.Threading.Tasks.Task<TObject> Task => System.Threading.Tasks.Task.FromResult(Operation.Result);

		/// <summary>Raised when the handle is released; a handle already released raises it no more.</summary>
		public event Action<AsyncOperationHandle<TObject>> Destroyed
		{
			add
			{
				if (IsValid())
					_operation.Destroyed += value;
			}
			remove
			{
				if (IsValid())
					_operation.Destroyed -= value;
			}
		}

		public event Action<AsyncOperationHandle<TObject>> Completed
		{
			add
			{
				if (IsDone)
					value(this);
			}
			remove { }
		}

		public void Release()
		{
			if (!IsValid())
				throw new Exception("Attempting to release an invalid operation handle");
			_operation.Released = true;
			_operation.Destroyed?.Invoke(this);
		}
	}
}
