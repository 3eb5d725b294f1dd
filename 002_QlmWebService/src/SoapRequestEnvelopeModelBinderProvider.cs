/*
 * Supplies the envelope binder only for parameters declared exactly as SOAPRequestEnvelope. It
 * builds one body binder per concrete envelope version in advance so the version can be chosen per
 * request.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using SOAP.Model;

class SoapRequestEnvelopeModelBinderProvider : IModelBinderProvider
{
    public IModelBinder? GetBinder(ModelBinderProviderContext context)
    {
        // Derived and by-ref types get null, which leaves them to other providers.
        if (context.Metadata.ModelType.IsByRef ||
            context.Metadata.ModelType != typeof(SOAPRequestEnvelope))
        {
            return null;
        }

        var modelTypes = new Type[]
        {
            typeof(SOAP1_1RequestEnvelope),
            typeof(SOAP1_2RequestEnvelope)
        };

        var binders = new Dictionary<Type, (ModelMetadata, IModelBinder)>();
        foreach (var modelType in modelTypes)
        {
            var metadataForType = context.MetadataProvider.GetMetadataForType(modelType);
            // EmptyBodyBehavior.Allow lets an empty body bind to no model instead of raising a
            // body error.
            binders[modelType] = (metadataForType,
                context.CreateBinder(metadataForType, new BindingInfo { BindingSource = BindingSource.Body, EmptyBodyBehavior = EmptyBodyBehavior.Allow }));
        }
        return new SOAPRequestEnvelopeModelBinder(binders);
    }
}
