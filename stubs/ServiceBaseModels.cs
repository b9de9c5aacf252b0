// Stand-in for the outside library CYVITIX.Service.Base: the gRPC response bases, errors, paging
// and the HTTP wrappers that ApiController answers with.
using System.Runtime.Serialization;
using Microsoft.AspNetCore.Http;

namespace CYVITIX.Service.Base.Models
{
    /// <summary>
    /// Code is the HTTP status that the gateway answers with (for example 404 or 503).
    /// </summary>
    [DataContract]
    public class GrpcError
    {
        [DataMember(Order = 1)] public int Code { get; set; }
        [DataMember(Order = 2)] public string Message { get; set; } = string.Empty;

        public GrpcError(int code, string message)
        {
            Code = code;
            Message = message;
        }

        protected GrpcError() { }
    }

    [DataContract]
    public class PaginationData
    {
        [DataMember(Order = 1)] public int Page { get; set; }
        [DataMember(Order = 2)] public int PageSize { get; set; }
        [DataMember(Order = 3)] public int TotalCount { get; set; }
        [DataMember(Order = 4)] public int TotalPages { get; set; }
    }
}

namespace CYVITIX.Service.Base.Models.Request
{
    /// <summary>
    /// Bound from the query string (?page=&amp;pageSize=); Page starts at 1.
    /// </summary>
    [DataContract]
    public class GrpcPagedRequest
    {
        [DataMember(Order = 1)] public int Page { get; set; } = 1;
        [DataMember(Order = 2)] public int PageSize { get; set; } = 20;
    }
}

namespace CYVITIX.Service.Base.Models.Responses
{
    /// <summary>
    /// Not a DataContract: each derived response declares its own fields, Error first.
    /// </summary>
    public abstract class GrpcResponse
    {
        public abstract GrpcError? Error { get; set; }
    }

    public abstract class GrpcListResponse<T> : GrpcResponse
    {
        public abstract T[]? Data { get; set; }
    }

    public abstract class GrpcPagedListResponse<T> : GrpcListResponse<T>
    {
        public abstract PaginationData Pagination { get; set; }
    }

    public class ServiceNotAvaliableResponse : GrpcResponse
    {
        public override GrpcError? Error { get; set; }

        public ServiceNotAvaliableResponse(string serviceName)
        {
            Error = new GrpcError(StatusCodes.Status503ServiceUnavailable, $"{serviceName} is not available");
        }
    }

    public class ObjectResponse<T>
    {
        public ObjectResponse(T data) { Data = data; }

        public T Data { get; }
    }

    public class ListResponse<T>
    {
        public ListResponse(T[] data) { Data = data; }

        public T[] Data { get; }
    }

    public class PagedListResponse<T> : ListResponse<T>
    {
        public PagedListResponse(T[] data, PaginationData pagination) : base(data) { Pagination = pagination; }

        public PaginationData Pagination { get; }
    }
}
