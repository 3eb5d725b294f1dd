/*
 * Supplies the SOAP body binder for parameters whose type is exactly SOAPRequestBody and returns
 * null for any other type, so later providers handle those. For each such parameter, it builds
 * binders for both envelope types and for SOAPRequestBody. All of them read from the body and
 * accept an empty body. It then gives them to SOAPRequestBodyModelBinder, which picks an envelope
 * per request.
 */
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.ModelBinding.Metadata;
using QlmServerUtils;
using SOAP.Model;
using System;
using System.Collections.Generic;

/// <summary>
/// Model binder provider that returns our custom SOAP body model binder
/// for SOAPRequestBody parameters in SOAP controllers.
/// </summary>
internal class SoapRequestBodyBinderProvider : IModelBinderProvider
{

    #region Public Methods
    public IModelBinder? GetBinder(ModelBinderProviderContext context)
    {
        // Check if the model type is SOAPRequestBody
        if (context.Metadata.ModelType.IsByRef)
            return null;
        if (context.Metadata.ModelType != typeof(SOAPRequestBody))
            return null;
        // Both envelope binders are built here because the SOAP version is only read from the
        // action's attribute at bind time.
        Type[] types = [typeof(SOAP1_1RequestEnvelope), typeof(SOAP1_2RequestEnvelope)];
        Dictionary<Type, (ModelMetadata, IModelBinder)> dico = new();
        foreach (var bodyElementType in types)
        {
            var (modelMetadata, modelBinder) = (context.MetadataProvider.GetMetadataForType(bodyElementType),
                context.CreateBinder(context.MetadataProvider.GetMetadataForType(bodyElementType), new BindingInfo() { BindingSource = BindingSource.Body, EmptyBodyBehavior = EmptyBodyBehavior.Allow }));
            dico[bodyElementType] = (modelMetadata, modelBinder);
        }
        var targetMetadata = context.MetadataProvider.GetMetadataForType(typeof(SOAP.Model.SOAPRequestBody));
        var target = (targetMetadata, context.CreateBinder(targetMetadata, new BindingInfo() { BindingSource = BindingSource.Body, EmptyBodyBehavior = EmptyBodyBehavior.Allow }));
        return new SOAPRequestBodyModelBinder(dico, target);
    }
    #endregion Public Methods
}
