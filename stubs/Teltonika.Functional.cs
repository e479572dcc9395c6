// Stand-in for the vendor Functional library: Result and Result<T> carrying success, value
// and error, with the Task extensions the configurator chains.
using System;
using System.Threading.Tasks;

namespace Teltonika.Functional
{
    public class Result
    {
        protected Result(bool isSuccess, string error)
        {
            IsSuccess = isSuccess;
            Error = error;
        }

        public bool IsSuccess { get; }

        public bool IsFailure => !IsSuccess;

        public string Error { get; }

        public static Result Ok()
        {
            return new Result(true, null);
        }

        public static Result<T> Ok<T>(T value)
        {
            return new Result<T>(value, true, null);
        }

        public static Result Fail(string error)
        {
            return new Result(false, error);
        }

        public static Result<T> Fail<T>(string error)
        {
            return new Result<T>(default(T), false, error);
        }
    }

    public class Result<T> : Result
    {
        private readonly T _value;

        protected internal Result(T value, bool isSuccess, string error) : base(isSuccess, error)
        {
            _value = value;
        }

        public T Value
        {
            get
            {
                if (IsFailure)
                {
                    throw new InvalidOperationException("A failed result has no value.");
                }

                return _value;
            }
        }
    }

    public static class ResultExtensions
    {
        public static Result OnSuccess(this Result result, Action action)
        {
            if (result.IsSuccess)
            {
                action();
            }

            return result;
        }

        public static Result<T> OnSuccess<T>(this Result<T> result, Action<T> action)
        {
            if (result.IsSuccess)
            {
                action(result.Value);
            }

            return result;
        }

        public static Result OnFailure(this Result result, Action action)
        {
            if (result.IsFailure)
            {
                action();
            }

            return result;
        }

        public static async Task<Result> OnSuccess(this Task<Result> resultTask, Action action)
        {
            return (await resultTask.ConfigureAwait(false)).OnSuccess(action);
        }

        public static async Task<Result<T>> OnSuccess<T>(this Task<Result<T>> resultTask, Action<T> action)
        {
            return (await resultTask.ConfigureAwait(false)).OnSuccess(action);
        }

        public static async Task<Result<T>> OnSuccess<T>(this Task<Result<T>> resultTask, Func<T, Task> func)
        {
            var result = await resultTask.ConfigureAwait(false);
            if (result.IsSuccess)
            {
                await func(result.Value).ConfigureAwait(false);
            }

            return result;
        }

        public static async Task<Result> OnFailure(this Task<Result> resultTask, Action action)
        {
            return (await resultTask.ConfigureAwait(false)).OnFailure(action);
        }

        public static async Task<Result<T>> OnFailure<T>(this Task<Result<T>> resultTask, Action action)
        {
            var result = await resultTask.ConfigureAwait(false);
            result.OnFailure(action);
            return result;
        }
    }
}
