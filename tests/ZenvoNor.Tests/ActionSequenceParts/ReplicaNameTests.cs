using Xunit;
using ZenvoNor.ActionSequence.Parts;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.ActionSequenceParts
{
    // 022's image naming as CreateMasterReplicaUnit and ImportTemplate use it: an image is named
    // <master VM>-<template number>-<image number>-<base name>. A new template made from an image
    // keeps that image's template number and starts its images at 1; an image whose name carries
    // no numbers starts at template 1, image 1.
    public class ReplicaNameTests
    {
        [Fact]
        public void ANewTemplateFromAnImageKeepsItsTemplateNumberAndRestartsItsImages()
        {
            ReplicaNameBuilder builder = new ReplicaNameBuilder();
            M.ScenarioImage image = new M.ScenarioImage();
            image.Name = "web01-3-7-base";
            image.MasterMachineName = "web01";
            string master;
            int template, number;

            Assert.Equal("web01-3-1-gold", builder.CreateImageNameForNewTemplateWithoutMasterVm(image, "gold", out master, out template, out number));
            Assert.Equal("web01", master);

            image.Name = "imported";
            Assert.Equal("web01-1-1-gold", builder.CreateImageNameForNewTemplateWithoutMasterVm(image, "gold", out master, out template, out number));
        }
    }
}
